/*
 * Spawns two red-dot markers and keeps them over menu anchors. Both dots stay hidden until the
 * main tutorial is finished, and whenever the main screen is not showing or the 3D menu is moving.
 * The moregame dot shows until that entry has been clicked. The skill dot shows while the skill
 * store reports points left.
 */
using UnityEngine;

public class RedPointManager : MonoBehaviour {
    public GameObject moregameRedPoint;
    public GameObject skillRedPoint;

    public Vector2 moregameOffset;
    public Vector2 skillOffset;

    GameObject skill;
    GameObject moregame;

    void Start() {
        moregameRedPoint = _Spawner.Spawn("UIPart/redpoint");
        moregameRedPoint.transform.parent = GameObject.Find("UIRoot/Other").transform;

        skillRedPoint = _Spawner.Spawn("UIPart/redpoint");
        skillRedPoint.transform.parent = GameObject.Find("UIRoot/Other").transform;

        skill = GameObject.Find("CombinedMenu/Dummy_skilltxt");
        moregame = GameObject.Find("CombinedMenu/Dummy_moregametxt");
    }

    void Update() {
        if (!GameContextModel.Instance.tut_main_is_finish) {
            if (moregameRedPoint) moregameRedPoint.Hide();
            if (skillRedPoint) skillRedPoint.Hide();
            return;
        }

        if (UIRouter.Instance != null && UIRouter.Instance.currentShow == "UI_main01" && !Menu3DManager.Moving) {

            if (!GameContextModel.Instance.is_moregame_clicked) {
                moregameRedPoint.Show();
                var screenPos = Camera.mainCamera.WorldToScreenPoint(moregame.transform.position);
                // The anchor's world position is converted to a screen fraction and then shifted.
                // For example, x 240 on a 960-wide screen gives 0.25 plus moregameOffset.x.
                moregameRedPoint.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(screenPos.x / Screen.width, screenPos.y / Screen.height) + moregameOffset;
            }
            else {
                moregameRedPoint.Hide();
            }

            // The null check avoids reading points before the skill store exists, and any nonzero
            // point count shows the dot.
            if (UFStore<SkillStore>.Instance != null && UFStore<SkillStore>.Instance.GetLeftPoint() != 0) {
                skillRedPoint.Show();
                var screenPos = (Vector2)Camera.mainCamera.WorldToScreenPoint(skill.transform.position);
                skillRedPoint.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(screenPos.x / Screen.width, screenPos.y / Screen.height) + skillOffset;
            }
            else {
                skillRedPoint.Hide();
            }
        }
        else {
            skillRedPoint.Hide();
            moregameRedPoint.Hide();
        }
    }
}
