/*
 * Groups miscellaneous batch entry rows under one contract; the constructor builds one detail row
 * for each pay code id, with frequency left at zero.
 */
namespace Enterprise.PayrollApp.Models
{
    public class BatchEntryMiscModal
    {
        public BatchEntryMiscModal(List<int> PayCodeId)
        {
            Detail = new List<BatchEntryMiscDetailModal>();
            // Ids keep their given order and duplicates are not removed; a null list throws when
            // it is enumerated.
            foreach (var p in PayCodeId)
            {
                Detail.Add(new BatchEntryMiscDetailModal { PayCodeId = p });
            }
        }
        public int ContractId { get; set; }
        public List<BatchEntryMiscDetailModal> Detail { get; set; }
    }
}
