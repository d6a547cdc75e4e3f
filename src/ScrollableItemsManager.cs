using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills a scroll list's content with one row per ScrollableItem, from a header or an item template.
/// Item rows: the first WelrinorText shows the name, the second the text; the Image shows the sprite.
/// </summary>
public class ScrollableItemsManager : MonoBehaviour
{
    public Transform content;
    public GameObject headerTemplate;
    public GameObject itemTemplate;

    private readonly List<GameObject> rows = new List<GameObject>();

    void Awake()
    {
        headerTemplate.SetActive(false);
        itemTemplate.SetActive(false);
    }

    public void _Show(List<ScrollableItem> items)
    {
        foreach (GameObject row in rows)
        {
            Destroy(row);
        }
        rows.Clear();

        foreach (ScrollableItem item in items)
        {
            GameObject row = Instantiate(item.isHeader ? headerTemplate : itemTemplate, content, false);
            WelrinorText[] texts = row.GetComponentsInChildren<WelrinorText>(true);
            if (item.isHeader || texts.Length < 2)
            {
                if (texts.Length > 0) texts[0].Set(item.text);
            }
            else
            {
                texts[0].Set(item.NameText);
                texts[1].Set(item.text);
            }
            Image icon = row.GetComponentInChildren<Image>(true);
            if (icon != null && item.sprite != null)
            {
                icon.sprite = item.sprite;
            }
            row.SetActive(true);
            rows.Add(row);
        }
    }
}
