namespace Lorrerex.eSolution.ePayroll.LORREVEX {
    
    
    public partial class BM_Approval {
    }
}
