/*
 * Refreshes its cells in list order, so each cell's position in the list is its day index.
 */
using UnityEngine;

public class DailyRewardCellGroup : MonoBehaviour
{
	[SerializeField]
	System.Collections.Generic.List<DailyRewardCell> cellList;

	public void UpdateCells()
	{
		for(int i=0; i<cellList.Count; i++)
		{
			cellList[i].SetIndex(i);
		}
	}
}
