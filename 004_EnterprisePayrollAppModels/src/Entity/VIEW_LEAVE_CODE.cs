/*
 * Maps dbo.VIEW_LEAVE_CODE, linking a leave code to a pay item for each tenancy; it is not marked
 * Keyless, so EF Core must find a key for it.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Enterprise.PayrollApp.Models.Entity
{
    [Table("VIEW_LEAVE_CODE", Schema = "dbo")]
    public  class VIEW_LEAVE_CODE
    {
        public int ID { get; set; }

        public int LEAVE_CODE_ID { get; set; }

        public string LEAVE_CODE { get; set; }

        public Guid COM_ID { get; set; }

        public int PAY_ITEM_ID { get; set; }
    }
}
