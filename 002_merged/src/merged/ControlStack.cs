namespace merged
{
    /// <summary>
    /// Written from its caller (Store.AMDeviceNotificationSubscribe): MobileDevice's device
    /// notification callback, handed the notification's info record and the context pointer.
    /// </summary>
    internal unsafe delegate void ControlStack(void* info, void* context);
}
