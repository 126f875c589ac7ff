using System.Collections.Generic;

/// <summary>
/// When the first-purchase offer pops up by itself on one day of the account's life
/// (DataLoader.firstTimePurchaseShowDataList, by day since the account was created): one entry per
/// start of the game that day.
/// </summary>
public class FirstTimePurchaseShowData
{
    public List<LoginTimeShowData> LoginTimes { get; set; }
}
