/*
 * Helpers for building and querying NGUI widgets under a UI GameObject, and for wiring directional
 * focus navigation between its children. The value getters come in pairs: the Try form returns
 * null when a child, component or parse is missing, and the plain form calls it and turns that
 * null into an exception that names the root and the child path. The setters resolve a child the
 * same way and return false instead of throwing. The focus builders SetFocusGraph and SetFocusGrid
 * each build a list of link elements and pass it to SetFocusLink. SetFocusLink can first run
 * ExpandFocusLink to replace scroll panels with their bars, then loads the links into the root's
 * UIFocusableComponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
 
 
 
 
 
 

public class UIUtil
{
	/// <summary>
	/// Shared font given to every label made by CreateTextLabel; assign it before the first call,
	/// or the labels get whatever the field holds then.
	/// </summary>
	public static UIFont defaultFont;

  public UIUtil()
  {
  }

  public static UILabel CreateTextLabel(GameObject parent)
  {
    UILabel uILabel = NGUITools.AddChild<UILabel>(parent);
    uILabel.font = UIUtil.defaultFont;
    // The one-argument overload always applies this fixed 20×20 scale; use the other overload to
    // choose a scale and pivot.
    uILabel.transform.localScale = new Vector3(20f, 20f, 1f);
    return uILabel;
  }

  public static UILabel CreateTextLabel(GameObject parent, Vector3 scale, UIWidget.Pivot pivot)
  {
    UILabel uILabel = NGUITools.AddChild<UILabel>(parent);
    uILabel.font = UIUtil.defaultFont;
    uILabel.transform.localScale = scale;
    uILabel.pivot = pivot;
    return uILabel;
  }

  /// <summary>
  /// With a parent, NGUITools builds the sprite under it; without one, a new parentless GameObject
  /// is put on the UI layer. In both cases the object is renamed to objName and the sprite is
  /// returned disabled, so the caller must enable it.
  /// </summary>
  public static UISprite CreateUISprite(UIAtlas atlas, string spriteName, GameObject parent, string objName)
  {
    UISprite uISprite = null;
    if (parent != null)
    {
      uISprite = NGUITools.AddSprite(parent, atlas, spriteName);
    }
    else
    {
      GameObject gameObject = new GameObject(objName);
      gameObject.layer = AvabelLayerMask.inst.UI;
      uISprite = gameObject.AddComponent<UISprite>();
      uISprite.atlas = atlas;
      uISprite.spriteName = spriteName;
    }
    uISprite.gameObject.name = objName;
    uISprite.MakePixelPerfect();
    uISprite.enabled = false;
    return uISprite;
  }

  /// <summary>
  /// With a parent, the sprite passed in is reconfigured in place and must be non-null; the parent
  /// is only tested for null. Without one, the ref is replaced by a new sprite on a new GameObject.
  /// Either way the sprite ends up disabled.
  /// </summary>
  public static void SetUISprite(ref UISprite sprite, UIAtlas atlas, string spriteName, GameObject parent, string objName)
  {
    if (parent != null)
    {
      UIAtlas.Sprite atlasSprite = atlas != null ? atlas.GetSprite(spriteName) : null;
      // Sliced is chosen only when the atlas entry has an inner rect that differs from its outer
      // rect. A missing atlas or sprite name falls back to Simple.
      sprite.type = (atlasSprite == null || atlasSprite.inner == atlasSprite.outer) ? UISprite.Type.Simple : UISprite.Type.Sliced;
      sprite.atlas = atlas;
      sprite.spriteName = spriteName;
    }
    else
    {
      GameObject gameObject = new GameObject(objName);
      sprite = gameObject.AddComponent<UISprite>();
      sprite.atlas = atlas;
      sprite.spriteName = spriteName;
    }
    sprite.gameObject.name = objName;
    sprite.MakePixelPerfect();
    sprite.enabled = false;
  }

  /// <summary>
  /// Unlike CreateUISprite, this always makes a new GameObject and needs a non-null parent, because
  /// it reads parent.transform. The object is moved to the parent's origin and returned disabled.
  /// </summary>
  public static UISlicedSprite CreateUIFilledSprite(UIAtlas atlas, string spriteName, GameObject parent, string objName)
  {
    UISlicedSprite component = null;
    GameObject gameObject = new GameObject(objName);
    component = gameObject.AddComponent<UISlicedSprite>();
    component.atlas = atlas;
    component.spriteName = spriteName;
    component.gameObject.name = objName;
    component.MakePixelPerfect();
    component.enabled = false;
    gameObject.transform.parent = parent.transform;
    gameObject.transform.localPosition = Vector3.zero;
    return component;
  }

  /// <summary>
  /// Builds a single-sprite atlas around one texture: the sprite's outer rect spans 0..1 in texture
  /// coordinates, so it covers the whole image. Release the result with DeleteAtlas.
  /// </summary>
  public static UIAtlas CreateAtlas(Texture2D tex, string atlasName, string spriteName)
  {
    Material material = null;
    Shader shader = Shader.Find("Unlit/Transparent Colored");
    material = new Material(shader);
    material.mainTexture = tex;
    UIAtlas.Sprite item = new UIAtlas.Sprite
    {
      name = spriteName,
      outer = {
        xMin = 0f,
        xMax = 1f,
        yMin = 0f,
        yMax = 1f
      }
    };
    List<UIAtlas.Sprite> spriteList = new List<UIAtlas.Sprite>
        {
            item
        };
    GameObject gameObject = new GameObject();
    UIAtlas component = gameObject.AddComponent<UIAtlas>();
    // Setting a component's name renames its GameObject, so this names the otherwise unnamed host
    // object.
    component.name = atlasName;
    component.spriteMaterial = material;
    component.coordinates = UIAtlas.Coordinates.TexCoords;
    component.spriteList = spriteList;
    return component;
  }

  /// <summary>
  /// Destroys the atlas's texture and material as well as its host GameObject. A null atlas is
  /// ignored.
  /// </summary>
  public static void DeleteAtlas(UIAtlas atlas)
  {
    if (atlas != null)
    {
      UnityEngine.Object.Destroy(atlas.texture);
      UnityEngine.Object.Destroy(atlas.spriteMaterial);
      atlas.spriteMaterial = null;
      UnityEngine.Object.Destroy(atlas.gameObject);
    }
  }

  public static bool? GetUiChildActiveTry(GameObject ui, string name)
  {
    GameObject uiChildTry = UIUtil.GetUiChildTry(ui, name);
    // Reports the child's own active flag (activeSelf), not whether it is active in the hierarchy;
    // null means no child was found at that path.
    return uiChildTry != null ? new bool?(uiChildTry.activeSelf) : null;
  }

  public static int? GetUiChildIntValueTry(GameObject ui, string name)
  {
    UILabel uiChildComTry = UIUtil.GetUiChildComTry<UILabel>(ui, name);
    int value;
    // Null when the label is missing or its text does not parse as an int. For example, "12" gives
    // 12, while "12.5" or "" gives null.
    return (uiChildComTry != null && int.TryParse(uiChildComTry.text, out value)) ? new int?(value) : null;
  }

  public static float? GetUiChildFloatValueTry(GameObject ui, string name)
  {
    UILabel uiChildComTry = UIUtil.GetUiChildComTry<UILabel>(ui, name);
    float value;
    return (uiChildComTry != null && float.TryParse(uiChildComTry.text, out value)) ? new float?(value) : null;
  }

  public static bool? GetUiChildBoolValueTry(GameObject ui, string name)
  {
    // The checkbox is searched on the named child and its descendants, so a nested checkbox also
    // counts.
    UICheckbox uiChildComTry = UIUtil.GetUiChildComTry<UICheckbox>(ui, name);
    return (uiChildComTry != null) ? new bool?(uiChildComTry.isChecked) : null;
  }

  public static string GetUiChildStringValueTry(GameObject ui, string name)
  {
    UILabel uiChildComTry = UIUtil.GetUiChildComTry<UILabel>(ui, name);
    // Null means the label is missing; a label whose text is null also yields null here.
    return (!(uiChildComTry != null)) ? null : uiChildComTry.text;
  }

  public static GameObject GetUiChild(GameObject ui, string name)
  {
    GameObject uiChildTry = UIUtil.GetUiChildTry(ui, name);
    if (uiChildTry == null)
    {
      // The message carries the root's name and the searched path, so callers can pinpoint which
      // lookup failed.
      throw new Exception(string.Format("GetUiChildNotFound({0},{1})", ui.name, name));
    }
    return uiChildTry;
  }

  public static bool GetUiChildActive(GameObject ui, string name)
  {
    bool? uiChildActiveTry = UIUtil.GetUiChildActiveTry(ui, name);
    if (!uiChildActiveTry.HasValue)
    {
      throw new Exception(string.Format("GetUiChildActiveFail({0},{1})", ui.name, name));
    }
    return uiChildActiveTry.Value;
  }

  public static int GetUiChildIntValue(GameObject ui, string name)
  {
    int? uiChildIntValueTry = UIUtil.GetUiChildIntValueTry(ui, name);
    if (!uiChildIntValueTry.HasValue)
    {
      throw new Exception(string.Format("GetUiChildValueFail({0},{1})", ui.name, name));
    }
    return uiChildIntValueTry.Value;
  }

  public static float GetUiChildFloatValue(GameObject ui, string name)
  {
    float? uiChildFloatValueTry = UIUtil.GetUiChildFloatValueTry(ui, name);
    if (!uiChildFloatValueTry.HasValue)
    {
      throw new Exception(string.Format("GetUiChildValueFail({0},{1})", ui.name, name));
    }
    return uiChildFloatValueTry.Value;
  }

  public static bool GetUiChildBoolValue(GameObject ui, string name)
  {
    bool? uiChildBoolValueTry = UIUtil.GetUiChildBoolValueTry(ui, name);
    if (!uiChildBoolValueTry.HasValue)
    {
      throw new Exception(string.Format("GetUiChildValueFail({0},{1})", ui.name, name));
    }
    return uiChildBoolValueTry.Value;
  }

  public static string GetUiChildStringValue(GameObject ui, string name)
  {
    string uiChildStringValueTry = UIUtil.GetUiChildStringValueTry(ui, name);
    // Because a null label text also makes the Try form return null, that case throws here as
    // well.
    if (uiChildStringValueTry == null)
    {
      throw new Exception(string.Format("GetUiChildValueFail({0},{1})", ui.name, name));
    }
    return uiChildStringValueTry;
  }

  public static bool SetUiChildActive(GameObject ui, string name, bool val)
  {
    GameObject uiChildTry = UIUtil.GetUiChildTry(ui, name);
    if (uiChildTry == null)
    {
      return false;
    }
    uiChildTry.SetActive(val);
    return true;
  }

  public static bool SetUiChildIntValue(GameObject ui, string name, int val)
  {
    // The number is written as label text and read back through GetUiChildIntValue/TryParse, so a
    // round trip depends on the text staying parseable.
    return UIUtil.SetUiChildStringValue(ui, name, string.Empty + val);
  }

  public static bool SetUiChildFloatValue(GameObject ui, string name, float val)
  {
    // Float text comes from the default ToString, and float.TryParse also uses the current
    // culture, so reading it back works only under the same culture.
    return UIUtil.SetUiChildStringValue(ui, name, string.Empty + val);
  }

  public static bool SetUiChildBoolValue(GameObject ui, string name, bool val)
  {
    UICheckbox uiChildComTry = UIUtil.GetUiChildComTry<UICheckbox>(ui, name);
    if (uiChildComTry == null)
    {
      return false;
    }
    uiChildComTry.isChecked = val;
    return true;
  }

  public static bool SetUiChildStringValue(GameObject ui, string name, string val)
  {
    UILabel uiChildComTry = UIUtil.GetUiChildComTry<UILabel>(ui, name);
    if (uiChildComTry == null)
    {
      return false;
    }
    // Concatenating with an empty string turns a null val into an empty label text.
    uiChildComTry.text = string.Empty + val;
    return true;
  }

  public static bool ChangeUiChildSprite(GameObject ui, string name, string id)
  {
    UISprite uiChildComTry = UIUtil.GetUiChildComTry<UISprite>(ui, name);
    if (uiChildComTry == null)
    {
      return false;
    }
    uiChildComTry.spriteName = id;
    return true;
  }

  public static GameObject CreateUi(string resoucePath)
  {
    // Both short overloads forward with no root name and multipleOk set to true.
    return CommonApiBase.CreateUi(null, null, resoucePath, true);
  }

  public static GameObject CreateUi(GameObject parentObj, string resoucePath)
  {
    return CommonApiBase.CreateUi(parentObj, null, resoucePath, true);
  }

  public static GameObject CreateUi(GameObject parentObj, string uiRootName, string resoucePath, bool multipleOk)
  {
    return CommonApiBase.CreateUi(parentObj, uiRootName, resoucePath, multipleOk);
  }

  /// <summary>
  /// Collects only the direct children, in transform order; grandchildren are not included.
  /// </summary>
  public static GameObject[] GetUiChildList(GameObject ui)
  {
    GameObject[] array = new GameObject[ui.transform.childCount];
    for (int i = 0; i < array.Length; i++)
    {
      array[i] = ui.transform.GetChild(i).gameObject;
    }
    return array;
  }

  public static GameObject GetUiChildTry(GameObject ui, string name)
  {
    // Transform.Find accepts slash-separated paths, so name can reach below the direct children.
    Transform transform = ui.transform.Find(name);
    return (!(transform != null)) ? null : transform.gameObject;
  }

  public static T GetUiChildComTry<T>(GameObject ui, string name) where T : Component
  {
    Transform transform = ui.transform.Find(name);
    // The component may sit on the found child or any of its descendants; the first match wins.
    return (transform != null) ? transform.GetComponentInChildren<T>() : null;
  }

  public static T GetUiChildCom<T>(GameObject ui, string name) where T : Component
  {
    GameObject uiChild = UIUtil.GetUiChild(ui, name);
    T componentInChildren = uiChild.GetComponentInChildren<T>();
    if (componentInChildren == null)
    {
      throw new Exception(string.Format("GetUiChildComNotFound({0},{1},{2})", ui.name, name, typeof(T).Name));
    }
    return componentInChildren;
  }

  /// <summary>
  /// Replaces every link whose owner has a ScrollBarPanel with one link per bar. The bars are
  /// chained top to bottom, and their left and right copy the panel's own links. The first bar's up
  /// and the last bar's down inherit the panel's vertical links.
  /// </summary>
  public static void ExpandFocusLink(List<UIFocusableItemLinkElem> linkS)
  {
    List<UIFocusableItemLinkElem> expanded = new List<UIFocusableItemLinkElem>();
    // Walks backwards so RemoveAt(i) never shifts an entry that has not been visited yet.
    for (int i = linkS.Count - 1; i >= 0; i--)
    {
      UIFocusableItemLinkElem scrollLink = linkS[i];
      ScrollBarPanel scrollBarPanel = scrollLink.owner.GetComponent<ScrollBarPanel>();
      if (scrollBarPanel == null)
      {
        continue;
      }
      GameObject[] allBarArray = scrollBarPanel.GetAllBarArray();
      for (int j = 0; j < allBarArray.Length; j++)
      {
        UIFocusableItemLinkElem barLink = new UIFocusableItemLinkElem(allBarArray[j]);
        barLink.link_left = scrollLink.link_left;
        barLink.link_right = scrollLink.link_right;
        barLink.link_up = ((j != 0) ? allBarArray[j - 1] : scrollLink.link_up);
        barLink.link_down = (((j + 1 < allBarArray.Length) ? allBarArray[j + 1] : scrollLink.link_down));
        expanded.Add(barLink);
      }
      linkS.RemoveAt(i);
      GameObject target_left = (allBarArray.Length > 0) ? allBarArray[0] : null;
      GameObject target_right = (allBarArray.Length > 0) ? allBarArray[allBarArray.Length - 1] : null;
      // Redirects every remaining or already expanded link that pointed at the removed panel.
      // Left, right and down go to the first bar, and up goes to the last bar. With zero bars,
      // each falls back to the panel's own link in that direction. Example: with bars B0..B2, a
      // button whose down pointed at the panel now points at B0, and one whose up pointed at it
      // now points at B2.
      foreach (UIFocusableItemLinkElem otherLink in linkS.Concat(expanded))
      {
        if (otherLink.link_left == scrollLink.owner)
        {
          otherLink.link_left = target_left ?? scrollLink.link_left;
        }
        if (otherLink.link_right == scrollLink.owner)
        {
          otherLink.link_right = target_left ?? scrollLink.link_right;
        }
        if (otherLink.link_up == scrollLink.owner)
        {
          otherLink.link_up = target_right ?? scrollLink.link_up;
        }
        if (otherLink.link_down == scrollLink.owner)
        {
          otherLink.link_down = target_left ?? scrollLink.link_down;
        }
      }
    }
    // Expanded links are appended only after the loop, so a later panel's redirect can still
    // update bar links made earlier.
    linkS.AddRange(expanded);
  }

  public static void SetFocusLink(GameObject ui, List<UIFocusableItemLinkElem> linkS, bool do_expand = true)
  {
    if (do_expand)
    {
      UIUtil.ExpandFocusLink(linkS);
    }
    // Reuses a focus component found under the child path "UIFocusableComponent", clearing its
    // parts and links. Otherwise it creates one in Cursor mode with default left/right moves
    // disabled.
    UIFocusableComponent uiFocusableComponent = UIUtil.GetUiChildComTry<UIFocusableComponent>(ui, "UIFocusableComponent");
    if (uiFocusableComponent == null)
    {
      uiFocusableComponent = UIFocusableComponent.CreateAndSetFocus(new GameObject[0], UIFocusableComponent.OperationMode.Cursor, ui);
      uiFocusableComponent.ResetItemLinkElem();
      uiFocusableComponent.disableDefaultLRMove = true;
    }
    else
    {
      uiFocusableComponent.SetParts(new List<GameObject>(), false);
      uiFocusableComponent.ResetItemLinkElem();
    }
    // Expansion runs before this loop, so the bars are registered as focus parts instead of the
    // scroll panel itself.
    foreach (UIFocusableItemLinkElem link in linkS)
    {
      uiFocusableComponent.Add(link.owner);
      uiFocusableComponent.AddItemLinkElem(link);
    }
  }

  /// <summary>
  /// The grid is indexed [row, column]. Null names and paths that resolve to no child leave the
  /// cell empty. A child holding a PullDownListButton is replaced by its ButtonObj, so focus lands
  /// on the button.
  /// </summary>
  public static void SetFocusGrid(GameObject ui, string[,] childNameGrid, bool do_expand = true)
  {
    int rowCount = childNameGrid.GetLength(0);
    int columnCount = childNameGrid.GetLength(1);
    GameObject[,] childGrid = new GameObject[rowCount, columnCount];
    for (int i = 0; i < columnCount; i++)
    {
      for (int j = 0; j < rowCount; j++)
      {
        if (childNameGrid[j, i] != null)
        {
          childGrid[j, i] = UIUtil.GetUiChildTry(ui, childNameGrid[j, i]);
          if (childGrid[j, i] == null)
          {
            continue;
          }
          PullDownListButton pullDownButton = childGrid[j, i].gameObject.GetComponent<PullDownListButton>();
          if (pullDownButton != null)
          {
            childGrid[j, i] = pullDownButton.ButtonObj;
          }
        }
      }
    }
    UIUtil.SetFocusGrid(ui, childGrid, do_expand);
  }

  public static void SetFocusGrid(GameObject ui, GameObject[,] childGrid, bool do_expand = true)
  {
    bool wrapHorizontal = true;
    bool wrapVertical = true;
    bool searchWholeLine = true;
    int rowCount = childGrid.GetLength(0);
    int columnCount = childGrid.GetLength(1);
    List<UIFocusableItemLinkElem> list = new List<UIFocusableItemLinkElem>(columnCount * rowCount);
    for (int i = 0; i < columnCount; i++)
    {
      for (int j = 0; j < rowCount; j++)
      {
        GameObject gameobj = childGrid[j, i];
        if (gameobj == null)
        {
          continue;
        }
        // An object placed in several cells shares one link. Each direction is filled only while
        // still null, so the first cell visited (column-major order) decides it.
        UIFocusableItemLinkElem link = list.Find((UIFocusableItemLinkElem obj) => obj.owner == gameobj);
        if (link == null)
        {
          link = new UIFocusableItemLinkElem(gameobj);
          list.Add(link);
        }
        GameObject target_left = null;
        GameObject target_right = null;
        GameObject target_up = null;
        GameObject target_down = null;
        // Each direction takes the nearest non-empty cell within searchRange - 1 steps. Indices
        // wrap around, and adding searchRange times the dimension keeps the operand of %
        // non-negative.
        int searchRange = searchWholeLine ? Math.Max(columnCount, rowCount) : 1;
        for (int k = 1; k < searchRange; k++)
        {
          // Example: with 3 rows and 4 columns, searchRange is 4; for column 0 and k = 1, (0 - 1 +
          // 16) % 4 = 3, so left wraps to the last column.
          int leftIndex = (wrapHorizontal ? ((i - k + searchRange * columnCount) % columnCount) : (i - k));
          int rightIndex = (wrapHorizontal ? ((i + k + searchRange * columnCount) % columnCount) : (i + k));
          int upIndex = (wrapVertical ? ((j - k + searchRange * rowCount) % rowCount) : (j - k));
          int downIndex = (wrapVertical ? ((j + k + searchRange * rowCount) % rowCount) : (j + k));
          if (target_left == null)
          {
            target_left = ((leftIndex >= 0) ? childGrid[j, leftIndex] : null);
          }
          if (target_right == null)
          {
            target_right = ((rightIndex < columnCount) ? childGrid[j, rightIndex] : null);
          }
          if (target_up == null)
          {
            target_up = ((upIndex >= 0) ? childGrid[upIndex, i] : null);
          }
          if (target_down == null)
          {
            target_down = ((downIndex < rowCount) ? childGrid[downIndex, i] : null);
          }
        }
        // A search can wrap back onto the object itself, for example when k equals rowCount or the
        // object fills several cells. Such a self-target is rejected and that direction stays
        // unset.
        if (link.link_left == null && target_left != gameobj)
        {
          link.link_left = target_left;
        }
        if (link.link_right == null && target_right != gameobj)
        {
          link.link_right = target_right;
        }
        if (link.link_up == null && target_up != gameobj)
        {
          link.link_up = target_up;
        }
        if (link.link_down == null && target_down != gameobj)
        {
          link.link_down = target_down;
        }
      }
    }
    UIUtil.SetFocusLink(ui, list, do_expand);
  }

  public static void SetFocusGraph(GameObject ui, UiFocusEdgeParam[] edgeS, bool do_expand = true)
  {
    List<UIFocusableItemLinkElem> list = new List<UIFocusableItemLinkElem>(edgeS.Length);
    foreach (UiFocusEdgeParam uiFocusEdgeParam in edgeS)
    {
      // GetUiChild throws on any unknown node or target name, so one bad edge aborts the whole
      // graph.
      GameObject node = UIUtil.GetUiChild(ui, uiFocusEdgeParam.node_name);
      GameObject target = UIUtil.GetUiChild(ui, uiFocusEdgeParam.target_name);
      // Edges sharing a node share one link. A later edge in the same direction overwrites an
      // earlier one, and a direction other than L, R, U or D is ignored.
      UIFocusableItemLinkElem link = list.Find((UIFocusableItemLinkElem obj) => obj.owner == node);
      if (link == null)
      {
        link = new UIFocusableItemLinkElem(node);
        list.Add(link);
      }
      if (uiFocusEdgeParam.direction == UiFocusEdgeDir.L)
      {
        link.link_left = target;
      }
      else if (uiFocusEdgeParam.direction == UiFocusEdgeDir.R)
      {
        link.link_right = target;
      }
      else if (uiFocusEdgeParam.direction == UiFocusEdgeDir.U)
      {
        link.link_up = target;
      }
      else if (uiFocusEdgeParam.direction == UiFocusEdgeDir.D)
      {
        link.link_down = target;
      }
    }
    UIUtil.SetFocusLink(ui, list, do_expand);
  }
}
