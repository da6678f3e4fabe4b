/*
 * Builds the simple command window: it creates it, loads the command lists, wires the three
 * buttons and returns it.
 */
namespace WvWMenu {
	public class SimpleCommandWindowDirector {
		public SimpleCommandWindow Create(ISimpleCommandWindowBuilder builder) {
			builder.CreateWindow();
			builder.SetCommands();
			builder.SetForceStatusButtonCommand();
			builder.SetOccupationButtonCommand();
			builder.SetCloseButtonCommand();

			return builder.GetWindow();
		}
	}
}
