/*
 * Stops the auto guide when started, choosing the kind of stop from errorStringIndex, and reports
 * itself finished at once.
 */
using Avabel.AutoGuide;
using Avabel.AutoGuide.ActionNode;
namespace Torrelix.AutoGuide.ActionNode
{
	public class StopActionNode : IActionNode
	{
		/// <summary>
		/// エラーの場合の表示文字列
		/// </summary>
		public int errorStringIndex;

		/// <summary>
		/// StopActionNodeクラスのコンストラクタ
		/// </summary>
		public StopActionNode() {
		}

		/// <summary>
		/// Always null, and the setter discards values, so nothing is chained after this node.
		/// </summary>
		public IActionNode NextNode {
			get {
				return null;
			}

			set {
			}
		}

		public bool IsFinish {
			get {
				return true;
			}
		}

		public void OnStart() {
			// Value 1 stops with an error message from the string table. Value 2 forces a stop
			// only when the controller is an AutoGuidePlayerController and otherwise does nothing.
			// Any other value does a plain stop.
			switch (errorStringIndex) {
			case 1:
				AutoGuideStatus.Current.Controller.StopNodeOnError(StringTable.GetStringTable( StringTable.TableData.TXT_QUEST__JIJAKU));
				break;
			case 2:
				var ctrl = AutoGuideStatus.Current.Controller as AutoGuidePlayerController;
				if (ctrl != null)
				{
					ctrl.StopNodeForced();
				}
				break;
			default:
				AutoGuideStatus.Current.Controller.StopNode();
				break;
			}
		}

		public void OnUpdate() {
		}

		public void OnFinish() {
		}

		public void OnFinally() {
		}

	}

}
