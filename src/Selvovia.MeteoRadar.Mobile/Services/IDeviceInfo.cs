/*
 * Read-only description of the running device: model, OS version, manufacturer and Platform.
 */
namespace Selvovia.MeteoRadar.Mobile.Services
{
    public interface IDeviceInfo
    {
        string Model { get;  }
        string OSVersion { get;  }
        string ManufacturerDevice { get;  }

        Platform Platform { get; }
    }
}
