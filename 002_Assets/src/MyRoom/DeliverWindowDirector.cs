/*
 * Calls the builder's steps in a fixed order, creating the window first and returning it last.
 */
namespace MyRoom {
	public class DeliverWindowDirector {
		public DeliverWindow Create(IDeliverWindowBuilder builder) {
			builder.CreateWindow();
			builder.SetDeliverManager();
			builder.SetDeliverItems();
			builder.SetCancelButtonCommand();
			return builder.GetWindow();
		}
	}
}
