using UnityEngine;

/// <summary>
/// One row of a ScrollableItemsManager list: a header, or an item with icon, name and text.
/// </summary>
public class ScrollableItem
{
    public Sprite sprite;
    public string text;
    public string NameText;
    public bool isHeader;
}
