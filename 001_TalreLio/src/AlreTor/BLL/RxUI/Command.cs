using TalreLio;
using TalreLio.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using AlreTor.BLL.ViewModels;

namespace AlreTor.BLL.RxUI
{
    /// <summary>
    /// Interaction used for sending data messages and user commands between the view models and the view
    /// </summary>
    public static class RxInteraction
    {
        /// <summary>
        /// Two separate channels let views treat awaited requests and fire-and-forget requests
        /// differently. Each request type is sent on only one of them.
        /// </summary>
        public static class Interactions
        {
            /// <summary>
            /// Awaited requests go here. A view handler must set a RecoveryOption output so the
            /// awaiting view model can continue with the user's choice.
            /// </summary>
            public static readonly Interaction<Command, Command.RecoveryOption> Commands = new Interaction<Command, Command.RecoveryOption>();
            /// <summary>
            /// Fire-and-forget Show* requests go here. Their callers discard the output, so a
            /// handler only needs to display the message and set any output to complete the call.
            /// </summary>
            public static readonly Interaction<Command, Command.RecoveryOption> LegacyUserMessages = new Interaction<Command, Command.RecoveryOption>();
        }

        /// <summary>
        /// Marker base for custom interaction payloads. A subclass instance travels in
        /// Command.Descriptor with InteractionType Descriptor.
        /// </summary>
        public abstract class InteractionDescriptor
        {

        }

        /// <summary>
        /// One request from a view model to the view. The same type is used both for the whole
        /// request and for each button option inside RecoveryCommands.
        /// </summary>
        public class Command
        {
            /// <summary>
            /// Command string to be displayed on a view element such as a button
            /// </summary>
            public string CommandName { get; set; }

            /// <summary>
            /// An action routed back to the command
            /// </summary>
            public Action CommandAction { get; set; }

            /// <summary>
            /// Specified color for a button displaying the command
            /// </summary>
            public ActionColor CommandActionColor { get; set; }

            /// <summary>
            /// Recovery option selection to be routed back to the view model
            /// </summary>
            public RecoveryOption CommandRecoveryOption { get; set; }

            public enum ActionColor
            {
                /// <summary>
                /// Undefined is the default, so a Command created without a colour reports
                /// Undefined and the view chooses its own colour.
                /// </summary>
                Undefined,
                Green,
                Red,
                Orange,
                Blue
            }

            public enum BusyIndicatorAction
            {
                Start,
                Stop
            }

            /// <summary>
            /// Interaction type to represent the use-case of the interactions
            /// </summary>
            public enum InteractionTypes
            {
                AlertDialog,
                ConfirmationDialog,
                InlineView,
                BusyIndicator,
                InfoBar,
                Toast,
                SpinnerHud,
                SuccessHud,
                DismissHud,
                Hud,
                SnackBar,
                Descriptor,
                AppReview,
                CalendarSync,
                Dispose,
                EmailSend,
                ErrorOccurred,
                ExceptionHandler,
                Login,
                ViewModelAction
            }

            /// <summary>
            /// Available recovery option selections when the view is blocking on an await for a decision
            /// </summary>
            public enum RecoveryOption
            {
                /// <summary>
                /// None is the default value of a new Command, so any option built without an
                /// explicit choice reports None.
                /// </summary>
                None,
                /// <summary>
                /// Awaiting marks a decision that is still pending, as opposed to a selected
                /// option.
                /// </summary>
                Awaiting,
                Retry,
                Abort,
                Yes, // Yes on a confirmation dialog
                No, // No on a confirmation dialog
                Cancel,
                /// <summary>
                /// Action pairs with CommandAction for an option that runs a delegate instead of
                /// returning a fixed choice.
                /// </summary>
                Action,
                NoDefinedOption
            }




            /// <summary>
            /// Message to be displayed on a view element
            /// </summary>
            public string Message { get; set; }

            public string Caption { get; set; }

            /// <summary>
            /// The Title of a button (Alerdialog, Snackbar) and its Recovery Option on selection
            /// </summary>
            public string AlertButtonTitle { get; set; }

            /// <summary>
            /// Exception object with details about an unhandled exception
            /// </summary>
            public Exception Exception { get; set; }

            /// <summary>
            /// Identifies the use-case of the interaction
            /// </summary>
            public InteractionTypes InteractionType { get; set; }

            /// <summary>
            /// Start a busy indicator or stop it
            /// </summary>
            public BusyIndicatorAction BusyAction { get; set; }

            /// <summary>
            /// In milliseconds, as the displayDurationMS parameters show. It stays 0 when not set,
            /// and the view then applies its own default.
            /// </summary>
            public int DisplayDuration { get; set; }
            /// <summary>
            /// Untyped, so a view handler must cast it to whatever it expects.
            /// </summary>
            public object ViewContext { get; set; }

            /// <summary>
            /// A view model with details about the meesage display status
            /// </summary>
            public HudMessageViewModel HudMessageViewModel { get; set; }

            public ColorInfo TextColor { get; set; }

            /// <summary>
            /// A list of recovery options from which the first two will be used in building the interaction command presentation
            /// </summary>
            public List<Command> RecoveryCommands { get; set; }

            /// <summary>
            /// Derived from Exception, so setting Exception to null clears it.
            /// </summary>
            public bool HasException
            {
                get { return Exception != null; }
            }

            /// <summary>
            /// First option, or null when the list is null or empty. It never throws on a missing
            /// list.
            /// </summary>
            public Command RecoveryCommand1
            {
                get
                {
                    // The list can hold null entries, since the dialog builders add their option
                    // arguments without checking them, so the result can still be null.
                    if (RecoveryCommands.NotNullAndAny())
                    {
                        return RecoveryCommands[0];
                    }
                    return null;
                }
            }

            /// <summary>
            /// Second option, or null when fewer than two exist. Options after the second are
            /// ignored here.
            /// </summary>
            public Command RecoveryCommand2
            {
                get
                {
                    if (RecoveryCommands.NotNullAndAny() && RecoveryCommands.Count > 1)
                    {
                        return RecoveryCommands[1];
                    }
                    return null;
                }
            }

            /// <summary>
            /// True for an empty list as well, because this checks only for null. Use
            /// RecoveryCommand1 to test whether an option actually exists.
            /// </summary>
            public bool HasRecoveryCommands
            {
                get { return RecoveryCommands != null; }
            }


            /// <summary>
            /// Set only with InteractionType Descriptor, from FromDescriptor.
            /// </summary>
            public InteractionDescriptor Descriptor { get; set; }









            /// <summary>
            /// Standard Yes recovery option for a command button
            /// </summary>
            /// <returns></returns>
            public static Command YesOption()
            {
                // Label is localized through TXT at call time, so every call builds a new instance
                // with the current language text.
                return new Command() { CommandName = TXT.Get("yes"), CommandRecoveryOption = RecoveryOption.Yes };
            }

            /// <summary>
            /// Standard No recovery option for a command button
            /// </summary>
            /// <returns></returns>
            public static Command NoOption()
            {
                return new Command() { CommandName = TXT.Get("no"), CommandRecoveryOption = RecoveryOption.No };
            }

            /// <summary>
            /// Standard Cancel recovery option for a command button
            /// </summary>
            /// <returns></returns>
            public static Command CancelOption()
            {
                // Delegates to the text overload so both overloads return the Cancel option.
                return CancelOption(TXT.Get("cancel"));
            }

            /// <summary>
            /// Defined cancel option for a command button
            /// </summary>
            /// <param name="text"></param>
            /// <returns></returns>
            public static Command CancelOption(string text)
            {
                return new Command() { CommandName = text, CommandRecoveryOption = RecoveryOption.Cancel };
            }

            /// <summary>
            /// Standard retry recovery option for a command button
            /// </summary>
            /// <returns></returns>
            public static Command RetryOption()
            {
                return new Command() { CommandName = TXT.Get("retry"), CommandRecoveryOption = RecoveryOption.Retry };
            }

            /// <summary>
            /// Standard save recovery option for a command button
            /// </summary>
            /// <returns></returns>
            public static Command SaveOption()
            {
                // Save, Continue and Next all return RecoveryOption.Yes. Callers can only tell
                // them apart by label, not by result.
                return new Command() { CommandName = TXT.Get("save"), CommandRecoveryOption = RecoveryOption.Yes };
            }

            /// <summary>
            /// Standard continue recovery option for a command button
            /// </summary>
            /// <returns></returns>
            public static Command ContinueOption()
            {
                return new Command() { CommandName = TXT.Get("continue"), CommandRecoveryOption = RecoveryOption.Yes };
            }

            /// <summary>
            /// Standard next recovery option for a command button
            /// </summary>
            /// <returns></returns>
            public static Command NextOption()
            {
                return new Command() { CommandName = TXT.Get("next"), CommandRecoveryOption = RecoveryOption.Yes };
            }




            #region Interaction Commands

            /// <summary>
            /// Simple alert banner with default button text
            /// </summary>
            /// <param name="message"></param>
            public static void ShowAlertDialog(string message)
            {
                // Fire-and-forget: the caller returns at once and never sees the handled command
                // or any exception from the handler. Use AwaitAlertDialog when the code must wait
                // for the user.
                Task.Run(async () => { var command = await AlertDialog(message); });
            }

            /// <summary>
            /// Async caller for the alert dialog
            /// </summary>
            /// <param name="message">message to be displayed</param>
            /// <returns>the command that was handled</returns>
            private static async Task<Command> AlertDialog(string message)
            {
                // The fixed "OK" label is not localized, unlike the standard options built through
                // TXT.
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.AlertDialog,
                    AlertButtonTitle = "OK"
                };
                // The handler's output is discarded. The method returns the request command
                // itself, not the user's choice.
                await RxInteraction.Interactions.LegacyUserMessages.Handle(command);
                return command;
            }

            /// <summary>
            /// Simple alert banner with specified button text
            /// </summary>
            /// <param name="message"></param>
            /// <param name="buttonTitle"></param>
            public static void ShowAlertDialog(string message, string buttonTitle)
            {
                Task.Run(async () => { var command = await AlertDialog(message, buttonTitle); });
            }

            /// <summary>
            /// Async caller for the alert banner
            /// </summary>
            /// <param name="message">message to be displayed</param>
            /// <param name="buttonTitle">green button text</param>
            /// <returns>the command that was handled</returns>
            private static async Task<Command> AlertDialog(string message, string buttonTitle)
            {
                // Same as the one-argument version but with the caller's button label. A null
                // label is passed on unchanged to the view.
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.AlertDialog,
                    AlertButtonTitle = buttonTitle
                };
                await RxInteraction.Interactions.LegacyUserMessages.Handle(command);
                return command;
            }

            /// <summary>
            /// Simple alert banner with an attached exception
            /// </summary>
            /// <param name="message"></param>
            /// <param name="exception"></param>
            /// <param name="buttonTitle"></param>
            public static void ShowAlertDialog(string message, Exception exception, string buttonTitle)
            {
                Task.Run(async () => { var command = await AlertDialog(message, exception, buttonTitle); });
            }

            /// <summary>
            /// Async call for the simple alert banner
            /// </summary>
            /// <param name="message"></param>
            /// <param name="exception"></param>
            /// <param name="buttonTitle"></param>
            /// <returns>the command that was handled</returns>
            private static async Task<Command> AlertDialog(string message, Exception exception, string buttonTitle)
            {
                // The exception rides along for the view to show. HasException becomes true when
                // it is not null.
                var command = new Command
                {
                    Message = message,
                    Exception = exception,
                    InteractionType = InteractionTypes.AlertDialog,
                    AlertButtonTitle = buttonTitle
                };
                await RxInteraction.Interactions.LegacyUserMessages.Handle(command);
                return command;
            }

            /// <summary>
            /// Simple alert banner
            /// </summary>
            /// <param name="message"></param>
            /// <param name="caption"></param>
            /// <param name="exception"></param>
            /// <param name="buttonTitle"></param>
            public static void ShowAlertDialog(string message, string caption, Exception exception, string buttonTitle)
            {
                Task.Run(async () => { var command = await AlertDialog(message, caption, exception, buttonTitle); });
            }

            /// <summary>
            /// Async call for the simple alert banner
            /// </summary>
            /// <param name="message"></param>
            /// <param name="caption"></param>
            /// <param name="exception"></param>
            /// <param name="buttonTitle"></param>
            /// <returns></returns>
            private static async Task<Command> AlertDialog(string message, string caption, Exception exception, string buttonTitle)
            {
                // The most complete alert request, carrying caption, exception and button label
                // together.
                var command = new Command
                {
                    Message = message,
                    Caption = caption,
                    Exception = exception,
                    InteractionType = InteractionTypes.AlertDialog,
                    AlertButtonTitle = buttonTitle
                };
                await RxInteraction.Interactions.LegacyUserMessages.Handle(command);
                return command;
            }
            /// <summary>
            /// Simple alert banner
            /// </summary>
            /// <param name="message"></param>
            /// <param name="caption"></param>
            /// <param name="buttonTitle"></param>
            public static void ShowAlertDialog(string message, string caption, string buttonTitle)
            {
                Task.Run(async () => { var command = await AlertDialog(message, caption, buttonTitle); });
            }

            /// <summary>
            /// Async call for the simple alert banner
            /// </summary>
            /// <param name="message"></param>
            /// <param name="caption"></param>
            /// <param name="buttonTitle"></param>
            /// <returns></returns>
            private static async Task<Command> AlertDialog(string message, string caption, string buttonTitle)
            {
                // Caption without an exception, so HasException stays false.
                var command = new Command
                {
                    Message = message,
                    Caption = caption,
                    InteractionType = InteractionTypes.AlertDialog,
                    AlertButtonTitle = buttonTitle
                };
                await RxInteraction.Interactions.LegacyUserMessages.Handle(command);
                return command;
            }

            /// <summary>
            /// Simple alert banner with default button
            /// </summary>
            /// <param name="message"></param>
            /// <returns>the recovery option selection</returns>
            public static async Task<RecoveryOption> AwaitAlertDialog(string message)
            {
                // Same request as AlertDialog, but sent on Commands and awaited, so the returned
                // value is the view's RecoveryOption.
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.AlertDialog,
                    AlertButtonTitle = "OK"
                };
                // Unlike the Show variants, this goes through Commands rather than
                // LegacyUserMessages, so only a handler registered on Commands can answer it.
                // ReactiveUI throws if no registered handler sets an output.
                return await RxInteraction.Interactions.Commands.Handle(command);
            }

            /// <summary>
            /// Simple alert banner
            /// </summary>
            /// <param name="message"></param>
            /// <param name="buttonTitle"></param>
            /// <returns>the recovery option selection</returns>
            public static async Task<RecoveryOption> AwaitAlertDialog(string message, string buttonTitle)
            {
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.AlertDialog,
                    AlertButtonTitle = buttonTitle
                };
                return await RxInteraction.Interactions.Commands.Handle(command);
            }

            /// <summary>
            /// Simple alert banner with an attached exception
            /// </summary>
            /// <param name="message"></param>
            /// <param name="exception"></param>
            /// <param name="buttonTitle"></param>
            /// <returns>the recovery option selection</returns>
            public static async Task<RecoveryOption> AwaitAlertDialog(string message, Exception exception, string buttonTitle)
            {
                // Carries the exception along with the message so the awaiting view model gets
                // back the user's choice after an error.
                var command = new Command
                {
                    Message = message,
                    Exception = exception,
                    InteractionType = InteractionTypes.AlertDialog,
                    AlertButtonTitle = buttonTitle
                };
                return await RxInteraction.Interactions.Commands.Handle(command);
            }

            /// <summary>
            /// Simple alert banner
            /// </summary>
            /// <param name="message"></param>
            /// <param name="caption"></param>
            /// <param name="exception"></param>
            /// <param name="buttonTitle"></param>
            /// <returns>the recovery option selection</returns>
            public static async Task<RecoveryOption> AwaitAlertDialog(string message, string caption, Exception exception, string buttonTitle)
            {
                // The full alert form that also returns the user's selection.
                var command = new Command
                {
                    Message = message,
                    Caption = caption,
                    Exception = exception,
                    InteractionType = InteractionTypes.AlertDialog,
                    AlertButtonTitle = buttonTitle
                };
                return await RxInteraction.Interactions.Commands.Handle(command);
            }

            /// <summary>
            /// Confirmation dialog with text and the required command recovery options
            /// </summary>
            /// <param name="message">message to be displayed</param>
            /// <param name="recoveryOption1">first command option</param>
            /// <param name="recoveryOption2">second command option</param>
            public static void ShowConfirmationDialog(string message, Command recoveryOption1, Command recoveryOption2)
            {
                // The two options become RecoveryCommands in order, so option 1 is
                // RecoveryCommand1 and option 2 is RecoveryCommand2.
                Task.Run(async () => { var command = await ConfirmationDialog(message, recoveryOption1, recoveryOption2); });
            }

            /// <summary>
            /// Async caller for the confirmation dialog
            /// </summary>
            /// <param name="message">message to be displayed</param>
            /// <param name="recoveryOption1">first command option</param>
            /// <param name="recoveryOption2">second command option</param>
            /// <returns>the command that was handled</returns>
            private static async Task<Command> ConfirmationDialog(string message, Command recoveryOption1,
                Command recoveryOption2)
            {
                // Exactly two entries are always added, so HasRecoveryCommands is true. Each entry
                // can still be null if a null argument is passed.
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.ConfirmationDialog,
                    RecoveryCommands = new List<Command> { recoveryOption1, recoveryOption2 }
                };
                // Sent fire-and-forget, so the choice the user makes never reaches the caller.
                // Option actions are the only feedback path.
                await RxInteraction.Interactions.LegacyUserMessages.Handle(command);
                return command;
            }

            /// <summary>
            /// Confirmation dialog with text and the required command recovery options
            /// </summary>
            /// <param name="message">message to be displayed</param>
            /// <param name="caption">caption to be displayed</param>
            /// <param name="recoveryOption1">first command option</param>
            /// <param name="recoveryOption2">second command option</param>
            public static void ShowConfirmationDialog(string message, string caption, Command recoveryOption1,
                Command recoveryOption2)
            {
                Task.Run(async () => { var command = await ConfirmationDialog(message, caption, recoveryOption1, recoveryOption2); });
            }

            /// <summary>
            /// Async caller for the confirmation dialog
            /// </summary>
            /// <param name="message">message to be displayed</param>
            /// <param name="caption">caption to be displayed</param>
            /// <param name="recoveryOption1">first command option</param>
            /// <param name="recoveryOption2">second command option</param>
            /// <returns>the command that was handled</returns>
            private static async Task<Command> ConfirmationDialog(string message, string caption,
                Command recoveryOption1, Command recoveryOption2)
            {
                var command = new Command
                {
                    Message = message,
                    Caption = caption,
                    InteractionType = InteractionTypes.ConfirmationDialog,
                    RecoveryCommands = new List<Command> { recoveryOption1, recoveryOption2 }
                };
                await RxInteraction.Interactions.LegacyUserMessages.Handle(command);
                return command;
            }

            /// <summary>
            /// Await a confirmation dialog
            /// </summary>
            /// <param name="message">message to be displayed</param>
            /// <param name="recoveryOption1">first command option</param>
            /// <param name="recoveryOption2">second command option</param>
            /// <returns>the recovery option selection</returns>
            public static async Task<RecoveryOption> AwaitConfirmationDialog(string message, Command recoveryOption1,
                Command recoveryOption2)
            {
                // Awaited confirmation: the result is whatever RecoveryOption the view sets,
                // usually the CommandRecoveryOption of the tapped option.
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.ConfirmationDialog,
                    RecoveryCommands = new List<Command> { recoveryOption1, recoveryOption2 }
                };

                return await RxInteraction.Interactions.Commands.Handle(command);
            }

            /// <summary>
            /// Await a confirmation dialog
            /// </summary>
            /// <param name="message">message to be displayed</param>
            /// <param name="caption">caption to be displayed</param>
            /// <param name="recoveryOption1">first command option</param>
            /// <param name="recoveryOption2">second command option</param>
            /// <returns>the recovery option selection</returns>
            public static async Task<RecoveryOption> AwaitConfirmationDialog(string message, string caption,
                Command recoveryOption1, Command recoveryOption2)
            {
                // Same as the message-only form, with an added caption.
                var command = new Command
                {
                    Message = message,
                    Caption = caption,
                    InteractionType = InteractionTypes.ConfirmationDialog,
                    RecoveryCommands = new List<Command> { recoveryOption1, recoveryOption2 }
                };

                return await RxInteraction.Interactions.Commands.Handle(command);
            }

            /// <summary>
            /// A toast with default duration
            /// </summary>
            /// <param name="message">message to be displayed</param>
            public static void ShowToast(string message)
            {
                // DisplayDuration stays 0 here, so the view decides the default toast length.
                Task.Run(async () => { var command = await Toast(message); });
            }

            /// <summary>
            /// Async caller for the toast
            /// </summary>
            /// <param name="message"></param>
            /// <returns></returns>
            private static async Task<Command> Toast(string message)
            {
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.Toast
                };
                await RxInteraction.Interactions.LegacyUserMessages.Handle(command);
                return command;
            }

            /// <summary>
            /// A toast with defined duration
            /// </summary>
            /// <param name="message"></param>
            /// <param name="displayDurationMS"></param>
            public static void ShowToast(string message, int displayDurationMS)
            {
                Task.Run(async () => { var command = await Toast(message, displayDurationMS); });
            }

            /// <summary>
            /// Async caller for toast with defined duration
            /// </summary>
            /// <param name="message"></param>
            /// <param name="displayDurationMS"></param>
            /// <returns></returns>
            private static async Task<Command> Toast(string message, int displayDurationMS)
            {
                // The caller's duration in milliseconds is passed through without range checks.
                // Zero or negative values reach the view unchanged.
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.Toast,
                    DisplayDuration = displayDurationMS
                };
                await RxInteraction.Interactions.LegacyUserMessages.Handle(command);
                return command;
            }

            /// <summary>
            /// Short term snack bar
            /// </summary>
            /// <param name="message"></param>
            public static void ShowSnackBar(string message)
            {
                Task.Run(async () => { var command = await SnackBar(message); });
            }

            /// <summary>
            /// Async caller for snackbar
            /// </summary>
            /// <param name="message"></param>
            /// <returns></returns>
            private static async Task<Command> SnackBar(string message)
            {
                // No duration is set, so it stays 0 and the view's short default applies.
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.SnackBar
                };
                await RxInteraction.Interactions.LegacyUserMessages.Handle(command);
                return command;
            }

            /// <summary>
            /// Short-term snackbar with defined display duration
            /// </summary>
            /// <param name="message"></param>
            /// <param name="displayDurationMS"></param>
            public static void ShowSnackBar(string message, int displayDurationMS)
            {
                Task.Run(async () => { var command = await SnackBar(message, displayDurationMS); });
            }

            /// <summary>
            /// Async caller for snackbar with defined display duration
            /// </summary>
            /// <param name="message"></param>
            /// <param name="displayDurationMS"></param>
            /// <returns></returns>
            private static async Task<Command> SnackBar(string message, int displayDurationMS)
            {
                // Duration is passed through unchecked, like the toast version.
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.SnackBar,
                    DisplayDuration = displayDurationMS
                };
                await RxInteraction.Interactions.LegacyUserMessages.Handle(command);
                return command;
            }

            /// <summary>
            /// Response from an awaited snackbar call in which a choice is presented
            /// </summary>
            /// <param name="message"></param>
            /// <param name="displayDurationMS"></param>
            /// <returns>The recovery option selection</returns>
            public static async Task<RecoveryOption> AwaitSnackBar(string message, int displayDurationMS)
            {
                // Awaited snack bar with no button text. The result depends entirely on what the
                // view handler sets as output.
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.SnackBar,
                    DisplayDuration = displayDurationMS
                };
                return await RxInteraction.Interactions.Commands.Handle(command);
            }

            /// <summary>
            /// Response from an awaited snackbar call in which a choice is presented
            /// </summary>
            /// <param name="message"></param>
            /// <param name="buttonText"></param>
            /// <param name="displayDurationMS"></param>
            /// <returns>The recovery option selection</returns>
            public static async Task<RecoveryOption> AwaitSnackBar(string message, string buttonText, int displayDurationMS)
            {
                // The action button label goes in CommandName on the request itself, not in
                // RecoveryCommands.
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.SnackBar,
                    DisplayDuration = displayDurationMS,
                    CommandName = buttonText
                };
                return await RxInteraction.Interactions.Commands.Handle(command);
            }

            /// <summary>
            /// Response from an awaited snackbar call in which a choice is presented
            /// </summary>
            /// <param name="message"></param>
            /// <param name="buttonText"></param>
            /// <param name="buttonColor"></param>
            /// <param name="displayDurationMS"></param>
            /// <returns>The recovery option selection</returns>
            public static async Task<RecoveryOption> AwaitSnackBar(string message, string buttonText, ActionColor buttonColor, int displayDurationMS)
            {
                // Adds the action button colour. Undefined leaves the choice to the view.
                var command = new Command
                {
                    Message = message,
                    InteractionType = InteractionTypes.SnackBar,
                    DisplayDuration = displayDurationMS,
                    CommandName = buttonText,
                    CommandActionColor = buttonColor
                };
                return await RxInteraction.Interactions.Commands.Handle(command);
            }

            /// <summary>
            /// Display message semantically in the context of busy or success states
            /// </summary>
            /// <param name="vm"></param>
            public static void ShowHudMessage(HudMessageViewModel vm)
            {
                // Fire-and-forget wrapper. vm is dereferenced inside the background task, so a
                // null vm fails there and not in the caller.
                Task.Run(async () => { var command = await HudMessage(vm); });
            }

            /// <summary>
            /// Display message semantically in the context of busy or success states
            /// </summary>
            /// <param name="vm"></param>
            public static async Task<Command> HudMessage(HudMessageViewModel vm)
            {
                // The message is copied from vm when the request is built. Later changes to
                // vm.Message only reach the view through the HudMessageViewModel reference.
                var command = new Command()
                {
                    Message = vm.Message,
                    InteractionType = InteractionTypes.Hud,
                    HudMessageViewModel = vm
                };
                // InteractionType is always Hud here. The SpinnerHud, SuccessHud and DismissHud
                // types are not set by any builder in this class.
                await RxInteraction.Interactions.LegacyUserMessages.Handle(command);
                return command;
            }

            /// <summary>
            /// Sends a custom descriptor on the awaited channel and returns the view's
            /// RecoveryOption. The view must recognise the descriptor's runtime type.
            /// </summary>
            public static async Task<RecoveryOption> FromDescriptor(InteractionDescriptor descriptor)
            {
                return await RxInteraction.Interactions.Commands.Handle(
                    new Command() {InteractionType = InteractionTypes.Descriptor, Descriptor = descriptor});
            }

            public static async Task<RecoveryOption> FromDescriptor(string title, InteractionDescriptor descriptor)
            {
                // The title travels in CommandName, the same field used for button labels
                // elsewhere.
                return await RxInteraction.Interactions.Commands.Handle(
                    new Command() {CommandName = title, InteractionType = InteractionTypes.Descriptor, Descriptor = descriptor });
            }


            #endregion

            public static Command GetRecoveryOptionCommand(string buttonText, Action action)
            {
                // CommandRecoveryOption stays None, so an option built this way reports None when
                // selected unless the view runs the action and sets another output.
                var result = new Command {CommandName = buttonText, CommandAction = action};
                return result;
            }

            public static Command GetRecoveryOptionCommand(string buttonText, RecoveryOption recoveryOption)
            {
                // No action is attached. The chosen recoveryOption is what an awaited dialog gets
                // back when this option is tapped.
                var result = new Command { CommandName = buttonText, CommandRecoveryOption = recoveryOption };
                return result;
            }

        }
    }
}
