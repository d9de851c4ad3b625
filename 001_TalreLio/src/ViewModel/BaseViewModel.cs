using System;
using TalreLio.DAL.WebService;

namespace TalreLio.ViewModel
{
    /// <summary>
    /// Event-based view model base: a subclass loads its data in LoadServiceData and reports
    /// through RaiseOnDataReady or RaiseOnFailure.
    /// </summary>
    public class BaseViewModel
    {
        public event EventHandler<ViewModelEventArgs> OnDataReady;
        public event EventHandler<ViewModelEventArgs> OnFailure;
        public event EventHandler<ViewModelEventArgs> OnServiceDataLoadFailure;

        public virtual void LoadServiceData()
        {
        }

        protected void RaiseOnDataReady()
        {
            OnDataReady?.Invoke(this, new ViewModelEventArgs());
        }

        protected void RaiseOnFailure(Exception ex)
        {
            OnFailure?.Invoke(this, new ViewModelEventArgs(ex));
        }

        /// <summary>A DTO's failure: its exception, else its error description, else "Unknown error".</summary>
        protected void RaiseOnFailure(DtoEventArgs e)
        {
            RaiseOnFailure(e.Exception ?? new Exception(e.ErrorDescription.HasVisibleCharacters() ? e.ErrorDescription : "Unknown error"));
        }
    }
}
