/*
 * Turns a world drop into a UI icon when signalled. It records the item ID in og_box_list, spawns
 * the icon by the item's tag under MonsterUI and adds a DropItem that flies to the object tagged
 * with the drop point type's name.
 */
using UnityEngine;

public class DropManager : MonoBehaviour
{
    public ItemInfoModel itemInfo = default(ItemInfoModel);
    public DropPointType dropPointType;
    private void OnSignal()
    {
        GameContextModel.Instance.og_box_list = StringHelper.AddItem(GameContextModel.Instance.og_box_list,itemInfo.ID,",");
        GameObject go = Spawn(itemInfo);
        go.transform.parent = GameObject.Find("UIRoot/MonsterUI").transform;
        var drop = go.AddComponent<DropItem>();
        drop.end = GameObject.FindGameObjectWithTag(dropPointType.ToString());
        drop.dropPointType = dropPointType;
        
        Vector3 v = Camera.main.WorldToScreenPoint(transform.position);
        // Converts the world position to a screen fraction: a point at pixel (960, 540) on a
        // 1920×1080 screen gives offset (0.5, 0.5).
        go.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(v.x / Screen.width, v.y / Screen.height);
        enabled = false;
    }

    private GameObject Spawn(ItemInfoModel itemInfo)
    {
        GameObject go = _Spawner.Spawn(itemInfo.tag, Vector3.zero, Quaternion.identity);
        go.UISprite().spriteName = itemInfo.icon;
        return go;
    }
}
