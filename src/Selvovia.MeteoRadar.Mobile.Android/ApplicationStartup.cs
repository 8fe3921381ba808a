/*
 * Registers the Android service implementations and their settings with the MvvmLight SimpleIoc
 * container, which it also installs as the CommonServiceLocator provider. The file service and the
 * database both use the app's Personal folder, and the app version comes from the package info of
 * the given context. The log manager is registered with Xamarin.Forms DependencyService instead of
 * SimpleIoc.
 */
using Android.Content;
using GalaSoft.MvvmLight.Ioc;
using Selvovia.MeteoRadar.Mobile.DataAccess;
using Selvovia.MeteoRadar.Mobile.Services;
using CommonServiceLocator;
using Xamarin.Forms;
namespace Selvovia.MeteoRadar.Mobile.Droid
{
    public class ApplicationStartup
    {
        public static void StartUp(Context context)
        {
            // A provider that is already set means startup has run before, so a repeated call
            // returns without registering anything twice.
            if (ServiceLocator.IsLocationProviderSet)
            {
                return;
            }
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            FileServiceAndroid.Parameters fileServiceAndroidParams = new FileServiceAndroid.Parameters
            {
                BaseDirectoryFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
            };
            DbManager.Parameters dbManagerParameters = new DbManager.Parameters
            {
                DbFileName = AppConstants.DB_FILE_NAME,
                DbFullDirectoryPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
            };
            AppInfo appInfoAndroid = new AppInfo
            {
                AppVersion = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName
            };
            SimpleIoc.Default.Register(() => fileServiceAndroidParams);
            SimpleIoc.Default.Register<IFileService, FileServiceAndroid>();
            SimpleIoc.Default.Register<IDeviceInfo, DeviceInfoAndroid>();
            DependencyService.Register<ILogManager, NLogManagerAndroid>();
            SimpleIoc.Default.Register<DbManager.Parameters>(() => dbManagerParameters);
            // Passing true makes SimpleIoc create the instance now rather than on first request,
            // so anything it resolves must be registered before this point; the same holds for
            // RadarRepository below.
            SimpleIoc.Default.Register<DbManager>(true);
            SimpleIoc.Default.Register<AppInfo>(() => appInfoAndroid);
            SimpleIoc.Default.Register<RadarRepository>(true);
        }
    }
}
