/*
 * Base item for searchable single-select lists, holding an int id, an optional string id, a group,
 * a code and a description.
 */
using System.ComponentModel.DataAnnotations;

namespace Enterprise.PayrollApp.Models.ValueObject
{
    public class VASearchableSingleSelectItem
    {
        public int ID { get; set; }
        public string? sID { get; set; }
        public string? Group { get; set; }
        public string? Code { get; set; }
        public string? Description { get; set; }
        public virtual string? Label
        {
            get
            {
                // With Code "A01" and Description "Basic", Label reads "A01 - Basic"; with a null
                // or empty code, Label is just the description, which may itself be null.
                if (!string.IsNullOrEmpty(Code))
                {
                    return $"{Code} - {Description}";
                }
                else return Description;
            }
        }
    }
}
