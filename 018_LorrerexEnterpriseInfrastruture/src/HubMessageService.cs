/*
 * Pushes a model to clients of PayrollMessageHub under a client method name. AddMethodMessage must
 * be called before either send method, because both send methods use the stored name.
 * SendMessageToUser sends to one user's connections, and SendMessage sends to every connected
 * client.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;

namespace Lorrerex.Enterprise.Infrastruture;

public class HubMessageService<TModel> : IHubMessageService<TModel>
{
    readonly IHttpContextAccessor _httpContextAccessor;
    IHubContext<PayrollMessageHub> _PayrollMessageHub;
    /// <summary>
    /// Set only by AddMethodMessage, and null until it is called.
    /// </summary>
    string _MethodMessage;

    public void AddMethodMessage(string MethodMessage)
    {
        _MethodMessage = MethodMessage;
    }

    public HubMessageService(IHubContext<PayrollMessageHub> PayrollMessageHub, IHttpContextAccessor httpContextAccessor)
    {
        this._PayrollMessageHub = PayrollMessageHub;
        this._httpContextAccessor = httpContextAccessor;
    }

    public async Task SendMessageToUser(string userId, TModel model)
    {
        // Clients.User matches the hub's user identifier, which by default is the connection's
        // NameIdentifier claim.
        await _PayrollMessageHub.Clients.User(userId).SendAsync(_MethodMessage, model);
    }

    public async Task SendMessage(TModel model)
    {
        var _UserName = _httpContextAccessor.HttpContext.User.Identity.Name;
        await _PayrollMessageHub.Clients.All.SendAsync(_MethodMessage, model);
        await Task.CompletedTask;
    }
}
