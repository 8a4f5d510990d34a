/*
 * Wires up to six menu labels to start the Main scene. Each click stores a mission ID and an auto
 * flag on TestDataManager's shared instance, begins loading Main asynchronously, and hides the
 * panel. Labels 1 to 3 pick missions 01 to 03 with IsAuto true, and labels 4 to 6 pick the same
 * three missions with IsAuto false.
 */
using UnityEngine;

public class TestMenu : MonoBehaviour
{
		public GameObject panel;
		public UIEventListener label1;
		public UIEventListener label2;
		public UIEventListener label3;
		public UIEventListener label4;
		public UIEventListener label5;
		public UIEventListener label6;

		// Use this for initialization
		void Start ()
		{
				// A label left unassigned fails this check and gets no handler, so the menu works
				// with any subset of the six.
				if (label1) {
						label1.onClick = delegate(GameObject go) {
				// The ID and flag are written before the load call, so they are already in place
				// when loading begins.
				TestDataManager.Instance.MissionID = "MissionInfo_01";
				TestDataManager.Instance.IsAuto = true;
								// LoadLevelAsync returns at once, so the panel is hidden while the
								// scene is still loading.
								Application.LoadLevelAsync ("Main");
								panel.Hide ();
						};	
				}

				if (label2) {
						label2.onClick = delegate(GameObject go) {
				TestDataManager.Instance.MissionID = "MissionInfo_02";
				TestDataManager.Instance.IsAuto = true;
				Application.LoadLevelAsync ("Main");
				panel.Hide ();
						};
				}

				if (label3) {
						label3.onClick = delegate(GameObject go) {
				TestDataManager.Instance.MissionID = "MissionInfo_03";
				TestDataManager.Instance.IsAuto = true;
								Application.LoadLevelAsync ("Main");
				panel.Hide ();
						};
				}
				if (label4) {
						label4.onClick = delegate(GameObject go) {
				TestDataManager.Instance.MissionID = "MissionInfo_01";
				TestDataManager.Instance.IsAuto = false;
								Application.LoadLevelAsync ("Main");
				panel.Hide ();
						};	
				}
				
				if (label5) {
						label5.onClick = delegate(GameObject go) {
				TestDataManager.Instance.MissionID = "MissionInfo_02";
				TestDataManager.Instance.IsAuto = false;
								Application.LoadLevelAsync ("Main");
				panel.Hide ();
						};
				}
				
				if (label6) {
						label6.onClick = delegate(GameObject go) {
				TestDataManager.Instance.MissionID = "MissionInfo_03";
				TestDataManager.Instance.IsAuto = false;
								Application.LoadLevelAsync ("Main");
				panel.Hide ();
						};
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
}
