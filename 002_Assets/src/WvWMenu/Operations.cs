/*
 * Bundles the WvW menu's acquisition and command objects so the windows can share one set.
 * CreateOperations fills every property from the factory, and each property stays null until it is
 * called.
 */
namespace WvWMenu {
	public class Operations {
		public IForceInfoAcquisition force_info_acquisition { get; set; }

		public IRacentLogListAcquisition racent_log_list_acquisition { get; set; }

		public ISimpleCommandListAcquisition[] simple_command_list_acquisitions { get; set; }

		public IFieldInfoAcquisition field_info_acquisition { get; set; }

		public ISimpleCommandManager simple_command_manager { get; set; }

		public IRescueCommandManager rescue_command_manager { get; set; }

		public void CreateOperations(IOperationFactory factory) {
			force_info_acquisition = factory.CreateForceInfoAcquisition();
			racent_log_list_acquisition = factory.CreateRacentLogListAcquisition();
			simple_command_list_acquisitions = factory.CreateSimpleCommandListAcquisitions();
			field_info_acquisition = factory.CreateFieldInfoAcquisition();
			simple_command_manager = factory.CreateSimpleCommandManager();
			rescue_command_manager = factory.CreateRescueCommandManager();

			// Each simple command list is initialized once, after all objects exist.
			foreach (ISimpleCommandListAcquisition simple_commands in simple_command_list_acquisitions) {
				simple_commands.Initialize();
			}
		}
	}
}
