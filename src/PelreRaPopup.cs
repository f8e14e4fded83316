using CalviNor;
using UnityEngine;

/// <summary>
/// The toy scan popup. Each page holds one entry per id among its children (on page 2 the notice,
/// on page 3 the hero whose bonus was granted); SwitchPage shows one page with one entry.
/// </summary>
public class PelreRaPopup : SimplePopup
{
    [SerializeField]
    private GameObject[] pages;

    public void SwitchPage(int page, int id)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == page);
        }
        if (page < pages.Length)
        {
            Transform entries = pages[page].transform;
            for (int i = 0; i < entries.childCount; i++)
            {
                entries.GetChild(i).gameObject.SetActive(i == id);
            }
        }
    }
}
