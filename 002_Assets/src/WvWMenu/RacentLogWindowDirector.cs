/*
 * Builds a log window by running the builder's steps in a fixed order.
 */
namespace WvWMenu {
	public class RacentLogWindowDirector {
		public RacentLogWindow Create(IRacentLogWindowBuilder builder) {
			builder.CreateWindow();
			builder.SetLogs();
			builder.SetCloseButtonCommand();
			
			return builder.GetWindow();
		}
	}
}
