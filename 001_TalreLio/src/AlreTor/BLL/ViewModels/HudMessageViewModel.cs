/*
 * Holds the text and state of one heads-up message: caption, message, submessage, spinner flag,
 * progression state and a dismissal request. Setting any of these through its property raises a
 * change notification via RaiseAndSetIfChanged. The parameterless constructor gives each instance
 * a new GUID string as its ID, and every other constructor chains to it. Dismiss only sets
 * RequestDismissal to true, leaving any reaction to observers of that property.
 */
using System;
using ReactiveUI;
using Newtonsoft.Json;
using System.Reactive.Linq;
using TalreLio.ViewModel.Base;

namespace AlreTor.BLL.ViewModels
{
	public class HudMessageViewModel : BaseReactiveViewModel
	{
        public string ID { get { return id; } }

        /// <summary>
        /// Dimmed is a plain auto-property, so setting it raises no change notification.
        /// </summary>
        public bool Dimmed { get; set; }

        private string id;

        private string caption = "";

        public string Caption { 
            get { return caption; }
            set { this.RaiseAndSetIfChanged(ref caption, value); }
        }

        private string message = "";
		public string Message { 
			get { return message; }
			set { this.RaiseAndSetIfChanged(ref message, value); }
		}

		private string submessage = "";
		public string Submessage { 
			get { return submessage; }
			set { this.RaiseAndSetIfChanged(ref submessage, value); }
		}

        private bool showSpinner;
		public bool ShowSpinner { 
			get { return showSpinner; }
			set { this.RaiseAndSetIfChanged(ref showSpinner, value); }
		}

		
        public enum ProgressionStates {
            /// <summary>
            /// Undefinded is zero, so it is the value of progressionState until one is assigned.
            /// </summary>
            Undefinded = 0,
            Idle, 
            Runnning,       
            Success,
            Failure 
        }

		private ProgressionStates progressionState;
        public ProgressionStates ProgressionState { 
            get { return progressionState; }
            set { this.RaiseAndSetIfChanged(ref progressionState, value); }
        }

		private bool requestDismissal;
		public bool RequestDismissal {
			get { return requestDismissal; }
			set { this.RaiseAndSetIfChanged(ref requestDismissal, value); }
		}

        //====================
        //ctors
        //====================
		
        public HudMessageViewModel()
        {
            //assign unique id
            this.id = Guid.NewGuid().ToString();
		}

        public HudMessageViewModel(bool showSpinner) : this()
        {
	         // The constructors write backing fields directly, so no change notifications fire
	         // during construction.
	         this.showSpinner = showSpinner;	
        }


		public HudMessageViewModel(string caption, string message) : this ()
		{		
			this.caption = caption;
			this.message = message;

		}

		public HudMessageViewModel(string message) : this ()
		{			
	
			this.message = message;

		}

		public HudMessageViewModel(string caption, string message, bool showSpinner) : this ()
		{
			
			this.caption = caption;
			this.message = message;		
			this.showSpinner = showSpinner;

		}

		public HudMessageViewModel(string message, bool showSpinner) : this ()
		{

			this.message = message;		
			this.showSpinner = showSpinner;

		}

        //=======================
        //methods
        //======================
        public void Dismiss()
        {
            // RaiseAndSetIfChanged notifies only when the value changes, so calling Dismiss again
            // while the flag is already true raises nothing.
            RequestDismissal = true;
        }


	}
}
