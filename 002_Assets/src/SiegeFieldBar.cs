/*
 * Shows a field's name from a FieldElement on a label and keeps its field_no as filedNo.
 */
using UnityEngine;

public class SiegeFieldBar : MonoBehaviour {

	[SerializeField] UILabel nameLabel;
	public int filedNo {
		get;
		private set;
	}

	public void Init(FieldElement ele) {
		this.nameLabel.text = ele.field_jname;
		this.filedNo = ele.field_no;
	}
}
