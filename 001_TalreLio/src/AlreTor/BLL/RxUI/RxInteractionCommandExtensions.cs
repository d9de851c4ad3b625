/*
 * Maps Command.RecoveryOption values to yes-or-no answers. IsPositive is true only for Yes;
 * IsNegative is true for No, Cancel or Abort.
 */
using ReactiveUI;
using static AlreTor.BLL.RxUI.RxInteraction;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using static TalreLio.Extensions;

namespace AlreTor.BLL.RxUI
{
	public static class RxInteractionCommandExtensions
		{	
				public static bool IsPositive(this Command.RecoveryOption option)
				{
						return option == Command.RecoveryOption.Yes;
				}

				/// <summary>
				/// Any option other than these four and Yes makes both methods return false.
				/// </summary>
				public static bool IsNegative(this Command.RecoveryOption option)
				{
						return ((option == Command.RecoveryOption.No) ||
						 (option == Command.RecoveryOption.Cancel) ||
						 (option == Command.RecoveryOption.Abort));
				}
	}
}
