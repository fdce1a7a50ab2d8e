using CmosDentalCamera;

/// <summary>
/// Hands the power and port events of ManagedPnpMessageWnd and CManagedOvercurrentDetector on.
/// </summary>
static class CameraApiBridge
{
    /// <summary>
    /// Raises the camera event (msg, param) to the handler that the host registered.
    /// </summary>
    public static void SendPowerMessage(uint msg, uint param)
    {
        new CCameraApi().RaiseEvent(msg, param);
    }

    /// <summary>
    /// Runs the enumeration again and returns the number of attached cameras.
    /// </summary>
    public static int DoReEnumeratePort()
    {
        return CCameraApi.fiAPI_EnumerateDevices();
    }
}
