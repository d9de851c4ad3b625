using System;

namespace TalreLio.ViewModel
{
    public class ViewModelEventArgs : EventArgs
    {
        public Exception Exception { get; private set; }

        public ViewModelEventArgs()
        {
        }

        public ViewModelEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }
}
