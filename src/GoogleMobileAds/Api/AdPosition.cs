namespace GoogleMobileAds.Api
{
    /**
	 * The placement of the search ad within your mobile app.
	 */
    public enum AdPosition
    {
        /// <summary>
        /// Implicit ints run from Top 0 to Center 6. Reordering changes them.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}
