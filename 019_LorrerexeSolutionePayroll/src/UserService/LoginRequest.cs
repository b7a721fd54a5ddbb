namespace Lorrerex.eSolution.ePayroll.UserService
{

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="Login", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
public partial class LoginRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
    public Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;

    public LoginRequest() {
    }
    
    public LoginRequest(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
        this.accesstoken = accesstoken;
    }
}
}
