namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    /// <summary>
    /// The repository of the IndProjectListing report; the report reads its rows through the job transaction service.
    /// </summary>
    public interface IIndProjectListingRepo
    {
    }
}
