namespace Lorrerex.eSolution.ePayroll.LORREVEX {
    
    
    public partial class BC_Approval {
    }
}
