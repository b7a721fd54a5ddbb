/*
 * Empty SignalR hub that HubMessageService uses to push server messages to connected clients.
 */
using Microsoft.AspNetCore.SignalR;
using System.Security.Claims;

namespace Lorrerex.Enterprise.Infrastruture;

public class PayrollMessageHub : Hub
{
    public PayrollMessageHub()
    {
    }
}
