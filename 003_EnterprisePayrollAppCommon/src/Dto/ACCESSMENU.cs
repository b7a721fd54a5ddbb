/*
 * Keyless EF Core entity: a menu node number and text, with string flags for add, delete, edit and
 * view.
 */
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Common.Dto;

[Keyless]
public class ACCESSMENU
{
    public int NODE_ID { get; set; }
    public string WORD { get; set; }
    public string ALLOW_ADD { get; set; }
    public string ALLOW_DELETE { get; set; }
    public string ALLOW_EDIT { get; set; }
    public string ALLOW_VIEW { get; set; }
}
