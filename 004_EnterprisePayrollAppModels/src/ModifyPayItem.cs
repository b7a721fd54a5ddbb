/*
 * One editable pay line with a pay code, rate, frequency and amount.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models
{
    public class ModifyPayItem
    {
        public int ID { get; set; }       
        public int PayCodeID { get; set; }        
        public double Rate { get; set; }        
        public double Frequency { get; set; }        
        public double Amount { get; set; }
        /// <summary>
        /// NotMapped keeps Edited out of the database mapping, so the flag only tracks changes in
        /// memory and starts false.
        /// </summary>
        [NotMapped]
        public bool Edited { get; set; } = false;
    }
}
