/*
 * Fills one leaderboard row from an IgniteLeaderData: the rank with a "#" prefix, the name and
 * score coloured dark grey (or red for the current user), and an optional country flag. The row
 * hides itself on Awake and Reset and shows again on Init.
 */
using UnityEngine;
using FuelSDKIntegration.Structures;
using UnityEngine.UI;
using TMPro;

public class LeaderInfo : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI leaderPosition;

    [SerializeField]
    private Text leaderName;

    [SerializeField]
    private Text leaderPoints;

    [SerializeField]
    private Image countryFlag;

    private void Awake()
    {
        if (countryFlag != null) countryFlag.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void Reset()
    {
        // Hiding the flag lets a reused row drop the previous leader's flag, since Init only turns
        // it on.
        if (countryFlag != null) countryFlag.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void Init(IgniteLeaderData leader)
    {
        this.gameObject.SetActive(true);

        Color textColor = new Color(0x2b / 255f, 0x2b / 255f, 0x2b / 255f);

        if (leader.IsCurrentUser)
        {
            textColor = new Color(0xCB / 255f, 0x2a / 255f, 0x2a / 255f);
        }

        if (leaderPosition != null)
        {
            // For example, Rank 3 becomes "#3".
            leaderPosition.text = "#" + leader.Rank;
        }

        if (leaderName != null)
        {
            leaderName.text = leader.Name;
            leaderName.color = textColor;
        }

        if (leaderPoints != null)
        {
            leaderPoints.text = leader.Score.ToString();
            leaderPoints.color = textColor;
        }

        // No flag is shown when the country code is null or empty.
        if (countryFlag != null && !string.IsNullOrEmpty(leader.CountryCode))
        {
            countryFlag.gameObject.SetActive(true);
            countryFlag.sprite = FlagManager.Instance.GetImage(leader.CountryCode);
        }
    }
}
