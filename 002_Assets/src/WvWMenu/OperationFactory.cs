/*
 * Factory that creates the WvW menu's working objects: force info, recent log and field info
 * acquisition, both simple command lists, and the simple and rescue command managers.
 */
namespace WvWMenu
{
    public class OperationFactory : IOperationFactory {
		public IForceInfoAcquisition CreateForceInfoAcquisition() {
			return new ForceInfoAcquisition();
		}

		public IRacentLogListAcquisition CreateRacentLogListAcquisition() {
			return new RacentLogListAcquisition();
		}

		public ISimpleCommandListAcquisition[] CreateSimpleCommandListAcquisitions() {
			// Order matters: SimpleCommandWindow starts at the first entry, so the area range is
			// shown first.
			return new ISimpleCommandListAcquisition[] {
				new InMapSimpleCommandListAcquisition(),
				new InWorldSimpleCommandListAcquisition(),
			};
		}

		public IFieldInfoAcquisition CreateFieldInfoAcquisition() {
			return new FieldInfoAcquisition();
		}

		public ISimpleCommandManager CreateSimpleCommandManager() {
			return new SimpleCommandManager();
		}

		public IRescueCommandManager CreateRescueCommandManager() {
			return new RescueCommandManager();
		}
	}
}
