// Stand-in for the SA plugin's AndroidNotificationBuilder: the description of one
// local notification (id, title, message, delay in seconds, icons, vibration). Nothing is posted,
// so whether it shows over the running app is not kept.
public class AndroidNotificationBuilder
{
    public int Id { get; private set; }
    public string Title { get; private set; }
    public string Message { get; private set; }
    public int Time { get; private set; }
    public string IconName { get; private set; }
    public string LargeIcon { get; private set; }
    public bool Vibration { get; private set; }

    public AndroidNotificationBuilder(int id, string title, string message, int time)
    {
        Id = id;
        Title = title;
        Message = message;
        Time = time;
    }

    public void SetIconName(string name)
    {
        IconName = name;
    }

    public void SetLargeIcon(string name)
    {
        LargeIcon = name;
    }

    public void SetVibration(bool vibration)
    {
        Vibration = vibration;
    }

    public void ShowIfAppIsForeground(bool show)
    {
    }

    public override string ToString()
    {
        return "#" + Id + " in " + Time + "s \"" + Title + "\" \"" + Message + "\"";
    }
}
