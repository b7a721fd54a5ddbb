/*
 * Holds per-user session values behind property setters. Each setter stores the new value and then
 * raises OnChange, so subscribers can re-read the state. No setter compares the old and new
 * values, so assigning the same value again still fires the event.
 */
using System;
using System.Data;

namespace Lorrerex.Enterprise.AppData.Data
{
    public class AppData : IAppData
    {

        /// <summary>
        /// Starts as an empty DataSet rather than null, so readers get an object before any
        /// assignment.
        /// </summary>
        private DataSet _dataset { get; set; } = new DataSet();
        private string _userid = "";
        private string _companyname = "";
        /// <summary>
        /// Stays DateTime.MinValue until PaymentDt is first assigned.
        /// </summary>
        private DateTime _paymentdt;
        private string _period = "";
        private string _Report = "";
        private string _Token = "";

        /// <summary>
        /// With no subscribers, NotifyDataChanged does nothing. Handlers run synchronously on the
        /// thread that called the setter.
        /// </summary>
        public event Action? OnChange;

        public DataSet DataSet
        {
            get { return _dataset; }
            set
            {
                _dataset = value;
                NotifyDataChanged();
            }
        }
        public string Userid
        {
            get { return _userid; }
            set
            {
                _userid = value;
                NotifyDataChanged();
            }
        }
        public string CompanyName
        {
            get { return _companyname; }
            set
            {
                _companyname = value;
                NotifyDataChanged();
            }
        }
        public DateTime PaymentDt
        {
            get { return _paymentdt; }
            set
            {
                _paymentdt = value;
                NotifyDataChanged();
            }
        }
        public string Period
        {
            get { return _period; }
            set
            {
                _period = value;
                NotifyDataChanged();
            }
        }

        public string Report
        {
            get { return _Report; }
            set
            {
                _Report = value;
                NotifyDataChanged();
            }
        }

        public string Token
        {
            get { return _Token; }
            set
            {
                _Token = value;
                NotifyDataChanged();
            }
        }

        private void NotifyDataChanged() => OnChange?.Invoke();
    }
}
