/*
 * Creates the detail window, gives it the rescue manager and field data, then wires its close
 * button.
 */
namespace WvWMenu
{
	public class OccupationDetailWindowDirector
	{
		public OccupationDetailWindowDirector()
		{
		}

		public OccupationDetailWindow Create( IOccupationDetailWindowBuilder builder )
		{
			builder.CreateWindow();

			builder.SetRescueCommandManager();
			builder.SetFieldInfo();

			builder.SetCloseButtonCommand();
			return builder.GetWindow();
		}
	}
}
