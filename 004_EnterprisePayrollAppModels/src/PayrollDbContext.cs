using Enterprise.PayrollApp.Models.Entity;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Models
{
    /// <summary>
    /// The payroll database: the table and view classes of Models.Entity and the OT capping table,
    /// mapped by their attributes; the composite keys are set here.
    /// </summary>
    public class PayrollDbContext : DbContext
    {
        public PayrollDbContext(DbContextOptions<PayrollDbContext> options) : base(options) { }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            foreach (var type in typeof(TENANCY).Assembly.GetTypes().Where(t => t.Namespace == typeof(TENANCY).Namespace && t.IsClass && !t.IsNested))
                modelBuilder.Entity(type);
            modelBuilder.Entity<PAY_CONFIG_OT_CAPPING>();

            modelBuilder.Entity<PAY_CONFIG_VALUE>().HasKey(e => new { e.CONFIG_PROFILE, e.CONFIG_KEY });
            modelBuilder.Entity<PAY_CYCLE_EVENT>().HasKey(e => new { e.PAY_RUN_ID, e.EVENT_ID });
            modelBuilder.Entity<PRORATE_PAY_ITEM_LEAVE_SETUP>().HasKey(e => new { e.PRORATE_PAY_ITEM, e.LEAVE_CODE });
        }
    }
}
