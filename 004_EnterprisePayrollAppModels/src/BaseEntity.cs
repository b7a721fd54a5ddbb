/*
 * Base class that gives entities an integer ID marked with [Key] as the primary key.
 */
using System.ComponentModel.DataAnnotations;

namespace Enterprise.PayrollApp.Models
{
    public class BaseEntity
    {
        [Key]
        public int ID { get; set; } 
    }
}
