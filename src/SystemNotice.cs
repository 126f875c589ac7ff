using System;

/// <summary>
/// A notice of the server, read for use.
/// </summary>
public class SystemNotice
{
    public SYSTEM_NOTICE SYSTEM_NOTICE;
    public OccurTime occurTime;

    public SystemNotice(SYSTEM_NOTICE notice)
    {
        SYSTEM_NOTICE = notice;
        occurTime = new OccurTime(notice.occur_time);
    }

    public bool IsActive(DateTime now)
    {
        return TimeUtils.ConvertToDateTime(SYSTEM_NOTICE.start_time) <= now && now <= TimeUtils.ConvertToDateTime(SYSTEM_NOTICE.end_time);
    }

    /// <summary>
    /// When the notice starts, as the notice list shows it.
    /// </summary>
    public string GetSystemNoticeTime()
    {
        return TimeUtils.ConvertToDateTime(SYSTEM_NOTICE.start_time).ToString();
    }
}
