// Stand-in for VoxelBusters NativePlugins' NPBinding and NPSettings (global namespace, as in the plugin): the entry points to billing, cloud save, game services and notifications.
using VoxelBusters.NativePlugins;

public static class NPBinding
{
    public static Billing Billing { get; } = new Billing();
    public static CloudServices CloudServices { get; } = new CloudServices();
    public static GameServices GameServices { get; } = new GameServices();
    public static NotificationService NotificationService { get; } = new NotificationService();
}

public static class NPSettings
{
    public static BillingSettings Billing { get; } = new BillingSettings();
}

namespace VoxelBusters.NativePlugins
{
    public class BillingSettings
    {
        public BillingProduct[] Products { get; set; }
    }
}
