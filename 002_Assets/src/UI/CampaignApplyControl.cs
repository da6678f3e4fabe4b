/*
 * Drives the campaign-application screen for one NPC's shop. When started, it fetches that shop's
 * campaign list from the server and keeps only the campaigns with local master data. It then opens
 * a CampaignApplyWindow, or shows a notice and destroys itself if none remain. The window's close,
 * apply, URL and bar events call back into this controller. Apply runs a sequence: confirmation,
 * server request, result message, then a list refresh. The isExecuting flag blocks the other
 * handlers while it runs. Init must be called before Unity runs Start, because Start reads the
 * NPC's shop number.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Text;


namespace UI
{
	public class CampaignApplyControl : MonoBehaviour {

		/// <summary>
		/// Pairs a campaign's master data with the server's applied flag for one list bar. It is
		/// read-only after construction.
		/// </summary>
		public class CampaignApplyBarData
		{
			public CampaignApplyBarData(CampaignElement element, bool isApplied)
			{
				this.element = element;
				this.isApplied = isApplied;
			}

			public CampaignElement element{ get; private set; }
			public bool isApplied{ get ; private set; }
		}

		/// <summary>
		/// Null until CreateWindow runs. Virtual so a subclass can supply another window.
		/// </summary>
		protected virtual CampaignApplyWindow window { get; set; }
		/// <summary>
		/// Set while an apply sequence runs or after close is requested. Every click handler
		/// returns early while it is true.
		/// </summary>
		private bool isExecuting{ get; set; }

		private NPCElement npcElement { get; set; }
		/// <summary>
		/// The bar the user last picked. SetElements preselects the first bar, and apply and URL
		/// require this to be non-null.
		/// </summary>
		private CampaignApplyBarData selectedData { get; set; }

		/// <summary>
		/// Must be called in the same frame as AddComponent, before Start.
		/// </summary>
		public void Init(NPCElement npcElement)
		{
			this.npcElement = npcElement;
		}

		/// <summary>
		/// Runs as a coroutine because it waits on the server request and possibly on a notice
		/// dialog.
		/// </summary>
		private IEnumerator Start()
		{
			CommonUtilBase.CreateConnectDialog();
			
			GetCampaignListResponsePacket response = null;
			yield return CommonApi.CampaignListGetSrart(
				res => response = res,
				npcElement.shopNo);

			// Only campaigns found in the local campaign data become bars.
			CampaignApplyBarData[] elements = FilterCampaign(response.CampaignInfoList);

			CommonUtilBase.DeleteConnectDialog();

			if (elements.Length > 0)
			{
				CreateWindow();
				SetElements(elements);
			}
			else
			{
				OkWindowExec okWindow = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.STRING_1006_DUMMY), StringTable.GetStringTable(StringTable.TableData.STRING_1008_DUMMY));
				// WaitWhile relies on Unity's destroyed-object check, so it resumes only once the
				// dialog object has been destroyed.
				yield return new WaitWhile(()=>okWindow);

				Destroy(gameObject);
			}
			
		}

		/// <summary>
		/// Destroying the controller also tears down its window.
		/// </summary>
		private void OnDestroy()
		{
			DestroyWindow();
		}

		protected virtual void CreateWindow()
		{
			// The window is created under the scene's UIRoot, not under this object, so it has to
			// be destroyed explicitly.
			GameObject window = CommonApi.CreateUi(GameSystem.UIRoot.gameObject, null, "ui/CampaignApply/CampaignApplyWindow");
			this.window = window.GetComponent<CampaignApplyWindow>();
			this.window.onClickClose.AddListener(OnClickCloseButton);
			this.window.onClickApply.AddListener(OnClickApplyButton);
			this.window.onClickUrl.AddListener(OnClickDetailButton);
			this.window.onClickBar.AddListener(OnClickBar);
		}

		/// <summary>
		/// Unsubscribes before destroying the window. It does nothing when no window exists or the
		/// window is already destroyed.
		/// </summary>
		public virtual void DestroyWindow()
		{
			if(window)
			{
				window.onClickClose.RemoveListener(OnClickCloseButton);
				window.onClickApply.RemoveListener(OnClickApplyButton);
				window.onClickUrl.RemoveListener(OnClickDetailButton);
				window.onClickBar.RemoveListener(OnClickBar);
				Destroy(window.gameObject);
			}
		}

		/// <summary>
		/// Selecting a bar, or null, updates the stored selection and the window's highlight and
		/// detail pane together.
		/// </summary>
		private void OnClickBar(CampaignApplyBarData barData){
			if(isExecuting){
				return;
			}
			selectedData = barData;
			window.SetDetailElement(barData);
		}

		private void OnClickCloseButton()
		{
			if(isExecuting)
			{
				return;
			}
			// Set before Destroy because destruction happens only at the end of the frame. This
			// stops other clicks in the same frame from running.
			isExecuting = true;
			Destroy(gameObject);
		}

		private void OnClickApplyButton()
		{
			if(isExecuting || selectedData == null)
			{
				return;
			}
			StartCoroutine(ApplyTask(selectedData.element));
		}

		private void OnClickDetailButton()
		{
			if(isExecuting || selectedData == null)
			{
				return;
			}
			StartCoroutine(OpenUrlTask(selectedData.element));
		}

		/// <summary>
		/// Keeps server order and drops entries whose campaign number has no master data. For
		/// example, three server entries with one unknown give two bars.
		/// </summary>
		private CampaignApplyBarData[] FilterCampaign(List<CampaignInfo> list)
		{
			List<CampaignApplyBarData> results = new List<CampaignApplyBarData>();
			for (int i = 0; i < list.Count; ++i)
			{
				CampaignInfo info = list[i];

				CampaignElement element = GlobalResources.instance.campaignData.Find(info.CampaignNo);

				if (element != null)
				{
					results.Add(new CampaignApplyBarData(element, info.IsApplied));
				}
			}

			return results.ToArray();
		}

		private void SetElements(CampaignApplyBarData[] elements)
		{
			window.SetElements(elements);
			// Preselects the first bar. An empty list passes null, which clears the detail pane.
			OnClickBar(elements.Length > 0 ? elements[0] : null);
		}

		/// <summary>
		/// Refetches and redisplays the list without its own connect dialog. The caller wraps it in
		/// one.
		/// </summary>
		private IEnumerator UpdateCampaignList()
		{
			GetCampaignListResponsePacket response = null;
			yield return CommonApi.CampaignListGetSrart(
				res => response = res,
				npcElement.shopNo);

			CampaignApplyBarData[] elements = FilterCampaign(response.CampaignInfoList);
			SetElements(elements);
		}

		private IEnumerator OpenUrlTask(CampaignElement element)
		{
			if(isExecuting)
			{
				yield break;
			}

			CommonUtilBase.SpawnBrowser(element.url, false);
		}

		/// <summary>
		/// The window is hidden during the whole sequence and shown again on cancel or after the
		/// refresh.
		/// </summary>
		private IEnumerator ApplyTask(CampaignElement element)
		{
			if (isExecuting)
			{
				yield break;
			}
			isExecuting = true;

			window.gameObject.SetActive(false);
			
			bool isOkay = false;

			YesNoExec okCancel = YesNoExec.Create(
				res => isOkay = res,
				StringTable.GetStringTable(StringTable.TableData.STRING_1006_DUMMY),
				string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_1009_DUMMY), element.name));
			
			// Sets custom labels on the confirmation's two buttons.
			okCancel.SetButtonText(StringTable.GetStringTable(StringTable.TableData.STRING_1010_DUMMY), StringTable.GetStringTable(StringTable.TableData.STRING_1_DUMMY));

			yield return new WaitWhile(()=>okCancel);
			
			if (!isOkay)
			{
				window.gameObject.SetActive(true);
				isExecuting = false;
				yield break;
			}
			
			CommonUtilBase.CreateConnectDialog();

			// Stays at FAIL unless the callback reports otherwise, which leads to the generic
			// failure text in the default case.
			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
			yield return CommonApi.CampaignApplySrart(
				res => result = res.Result,
				element.id);

			CommonUtilBase.DeleteConnectDialog();

			string title = StringTable.GetStringTable(StringTable.TableData.STRING_1006_DUMMY);
			string message;
			switch (result)
			{
			case ServerApiResult.GAMEAPIRESULT_OK:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_1012_DUMMY), element.name);
				break;
			case ServerApiResult.INVALID_TIME:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_1023_DUMMY), element.name);
				break;
			case ServerApiResult.ALREADY_APPLIED:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_1024_DUMMY), element.name);
				break;
			case ServerApiResult.REQUIRE_TUTORIAL_CLEARED:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_1027_DUMMY), element.name);
				break;
			default:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_1011_DUMMY), element.name);
				break;
			}

			OkWindowExec okWindow = OkWindowExec.Create(null, title, message);
			yield return new WaitWhile(()=>okWindow);
			
			// Cleared before the refresh. The window stays hidden until the new list is set, so no
			// click can arrive in between.
			isExecuting = false;

			CommonUtilBase.CreateConnectDialog();

			yield return UpdateCampaignList();

			CommonUtilBase.DeleteConnectDialog();

			window.gameObject.SetActive(true);
		}

		/// <summary>
		/// Builds the detail-pane text. Each heading is followed by its value wrapped in an NGUI
		/// colour tag closed by "[-]". The sections are the description, the period, and the
		/// tutorial-clear condition.
		/// </summary>
		public static string CreateDetailText(CampaignElement element)
		{
			StringBuilder text = new StringBuilder();
			
			text.AppendLine(StringTable.GetStringTable(StringTable.TableData.STRING_1014_DUMMY));
			text.AppendLine(element.description);
			text.Append("[FFFF00]");
			text.AppendLine(StringTable.GetStringTable(StringTable.TableData.STRING_1013_DUMMY));
			text.AppendLine("[-]");

			text.AppendLine(StringTable.GetStringTable(StringTable.TableData.STRING_1015_DUMMY));
			text.Append("[FFFF00]");
			text.AppendFormat("{0}～ {1}", element.startDate, element.endDate);
			text.AppendLine("[-]").AppendLine();

			text.AppendLine(StringTable.GetStringTable(StringTable.TableData.STRING_1016_DUMMY));
			text.Append("[FFFF00]");
			// Both dates use the range format, and only an end date uses the single-date format.
			// Otherwise the condition line stays empty, though the colour tags are still added.
			if (element.startTutorialCleardDate != string.Empty && element.endTutorialCleardDate != string.Empty)
			{
				text.AppendFormat(StringTable.GetStringTable(StringTable.TableData.STRING_1019_DUMMY), element.startTutorialCleardDate, element.endTutorialCleardDate);
			}
			else if (element.endTutorialCleardDate != string.Empty)
			{
				text.AppendFormat(StringTable.GetStringTable(StringTable.TableData.STRING_1017_DUMMY), element.endTutorialCleardDate);
			}
			text.AppendLine("[-]");
			
			return text.ToString();
		}
	}
}
