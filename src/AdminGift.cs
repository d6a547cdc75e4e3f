using System;

/// <summary>
/// A gift from the config for one device or account, matched by any of its ids.
/// </summary>
public class AdminGift
{
    public string Id { get; set; }
    public string Title { get; set; }
    public string Message { get; set; }
    public string DeviceId { get; set; }
    public string AdvertiserId { get; set; }
    public string PlayerId { get; set; }
    public string MogasId { get; set; }
    public DateTime ExpiryUtc { get; set; }
    public int AwardCoins { get; set; }
    public int UnlockTillLevel { get; set; }

    public override string ToString()
    {
        return string.Format("[AdminGift: Id={0}, DeviceId={1}, AdvertiserId={2}, PlayerId={3}, MogasId={4}, ExpiryUtc={5}, AwardCoins={6}, UnlockTillLevel={7}]",
            Id, DeviceId, AdvertiserId, PlayerId, MogasId, ExpiryUtc, AwardCoins, UnlockTillLevel);
    }
}
