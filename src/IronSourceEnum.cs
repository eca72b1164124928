/// <summary>
/// IronSource banner positions and sizes, numbered from 1; any use of TABLET_BANNER draws an
/// Obsolete compiler warning.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2,
}

public enum IronSourceBannerSize
{
    BANNER = 1,
    LARGE_BANNER = 2,
    RECTANGLE_BANNER = 3,
    [System.Obsolete()]
    TABLET_BANNER = 4, // deprecated
    SMART_BANNER = 5
}
