public class PelreraCell : GameTableViewCell
{
    public override void UpdateInformations()
    {
        
    }

    public override void UpdateProgressiveInformations()
    {
        
    }

    /// <summary>
    /// Pelrera cell has no per-row data; it only opens the popup.
    /// </summary>
    public void ShowPelreraPopup()
    {
        PelreRaController.Instance.ShowPelreRaPopup();
    }
}
