/*
 * Contract for broadcasting a model to hub clients after setting the client method name.
 */
namespace Lorrerex.Enterprise.Infrastruture;

public interface IHubMessageService<TModel>
{
    void AddMethodMessage(string MethodMessage);
    Task SendMessage(TModel model);
}
