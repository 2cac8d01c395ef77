namespace DradaLio.Events
{
    /// <summary>
    /// The home page cards that another page can ask to open.
    /// </summary>
    public enum HomePageRequestableCard
    {
        ShowMeMyMenuCard,
        OrderNowCard,
        WeightTrackingCard,
        ActiveAteCard,
        ContactUsCard
    }
}
