/// <summary>
/// Plain data on whether help was received or bought, and from whom.
/// </summary>
public class M_MapUnlockHelperInfo
{
    public bool isGetHelp;
    public bool isBought;
    public string HelperFBID;
    public string HelperName;
}
