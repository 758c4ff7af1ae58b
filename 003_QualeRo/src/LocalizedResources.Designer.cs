/// <summary>Localized resources.</summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class LocalizedResources {
    private static global::System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;
    internal static global::System.Resources.ResourceManager ResourceManager {
        [global::System.Runtime.Versioning.ResourceExposureAttribute(global::System.Runtime.Versioning.ResourceScope.Machine)]
        [global::System.Runtime.Versioning.ResourceConsumptionAttribute(global::System.Runtime.Versioning.ResourceScope.Machine)]
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.Get(-194646493), typeof(LocalizedResources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    internal static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }
    internal static string LocalizedText01 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646507), resourceCulture);
        }
    }
    internal static byte[] LocalizedBytes01 {
        get {
            object obj = ResourceManager.GetObject(StringTable.Get(-194646428), resourceCulture);
            return ((byte[])(obj));
        }
    }
    internal static System.Drawing.Icon LocalizedIcon01 {
        get {
            object obj = ResourceManager.GetObject(StringTable.Get(-194646418), resourceCulture);
            return ((System.Drawing.Icon)(obj));
        }
    }
    internal static System.Drawing.Icon LocalizedIcon02 {
        get {
            object obj = ResourceManager.GetObject(StringTable.Get(-194646416), resourceCulture);
            return ((System.Drawing.Icon)(obj));
        }
    }
    internal static System.Drawing.Icon LocalizedIcon03 {
        get {
            object obj = ResourceManager.GetObject(StringTable.Get(-194646455), resourceCulture);
            return ((System.Drawing.Icon)(obj));
        }
    }
    internal static string LocalizedText02 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646440), resourceCulture);
        }
    }
    internal static string LocalizedText03 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646608), resourceCulture);
        }
    }
    internal static string LocalizedText04 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646643), resourceCulture);
        }
    }
    internal static string LocalizedText05 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646625), resourceCulture);
        }
    }
    internal static string LocalizedText06 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646550), resourceCulture);
        }
    }
    internal static string LocalizedText07 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646533), resourceCulture);
        }
    }
    internal static string LocalizedText08 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646584), resourceCulture);
        }
    }
    internal static string LocalizedText09 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646747), resourceCulture);
        }
    }
    internal static string LocalizedText10 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646735), resourceCulture);
        }
    }
    internal static string LocalizedText11 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646782), resourceCulture);
        }
    }
    internal static string LocalizedText12 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646755), resourceCulture);
        }
    }
    internal static string LocalizedText13 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646675), resourceCulture);
        }
    }
    internal static string LocalizedText14 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646714), resourceCulture);
        }
    }
    internal static string LocalizedText15 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646691), resourceCulture);
        }
    }
    internal static string LocalizedText16 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646857), resourceCulture);
        }
    }
    internal static string LocalizedText17 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646897), resourceCulture);
        }
    }
    internal static string LocalizedText18 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646814), resourceCulture);
        }
    }
    internal static string LocalizedText19 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646843), resourceCulture);
        }
    }
    internal static string LocalizedText20 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647003), resourceCulture);
        }
    }
    internal static string LocalizedText21 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646980), resourceCulture);
        }
    }
    internal static byte[] LocalizedBytes02 {
        get {
            object obj = ResourceManager.GetObject(StringTable.Get(-194647022), resourceCulture);
            return ((byte[])(obj));
        }
    }
    internal static string LocalizedText22 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646936), resourceCulture);
        }
    }
    internal static string LocalizedText23 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194646967), resourceCulture);
        }
    }
    internal static string LocalizedText24 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647116), resourceCulture);
        }
    }
    internal static string LocalizedText25 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647157), resourceCulture);
        }
    }
    internal static string LocalizedText26 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647052), resourceCulture);
        }
    }
    internal static string LocalizedText27 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647087), resourceCulture);
        }
    }
    internal static string LocalizedText28 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647242), resourceCulture);
        }
    }
    internal static string LocalizedText29 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647274), resourceCulture);
        }
    }
    internal static string LocalizedText30 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647192), resourceCulture);
        }
    }
    internal static string LocalizedText31 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647221), resourceCulture);
        }
    }
    internal static string LocalizedText32 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647377), resourceCulture);
        }
    }
    internal static string LocalizedText33 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647399), resourceCulture);
        }
    }
    internal static string LocalizedText34 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647318), resourceCulture);
        }
    }
    internal static string LocalizedText35 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647355), resourceCulture);
        }
    }
    internal static string LocalizedText36 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647332), resourceCulture);
        }
    }
    internal static string LocalizedText37 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647500), resourceCulture);
        }
    }
    internal static string LocalizedText38 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647545), resourceCulture);
        }
    }
    internal static string LocalizedText39 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647527), resourceCulture);
        }
    }
    internal static string LocalizedText40 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647436), resourceCulture);
        }
    }
    internal static string LocalizedText41 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647478), resourceCulture);
        }
    }
    internal static string LocalizedText42 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647635), resourceCulture);
        }
    }
    internal static string LocalizedText43 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647678), resourceCulture);
        }
    }
    internal static string LocalizedText44 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647577), resourceCulture);
        }
    }
    internal static string LocalizedText45 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647554), resourceCulture);
        }
    }
    internal static string LocalizedText46 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647593), resourceCulture);
        }
    }
    internal static string LocalizedText47 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647761), resourceCulture);
        }
    }
    internal static string LocalizedText48 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647750), resourceCulture);
        }
    }
    internal static string LocalizedText49 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647784), resourceCulture);
        }
    }
    internal static string LocalizedText50 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647744), resourceCulture);
        }
    }
    internal static string LocalizedText51 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647897), resourceCulture);
        }
    }
    internal static string LocalizedText52 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647883), resourceCulture);
        }
    }
    internal static string LocalizedText53 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647935), resourceCulture);
        }
    }
    internal static string LocalizedText54 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647910), resourceCulture);
        }
    }
    internal static string LocalizedText55 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647823), resourceCulture);
        }
    }
    internal static string LocalizedText56 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647858), resourceCulture);
        }
    }
    internal static string LocalizedText57 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194648020), resourceCulture);
        }
    }
    internal static string LocalizedText58 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194648041), resourceCulture);
        }
    }
    internal static string LocalizedText59 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647956), resourceCulture);
        }
    }
    internal static string LocalizedText60 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647938), resourceCulture);
        }
    }
    internal static string LocalizedText61 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194647980), resourceCulture);
        }
    }
    internal static string LocalizedText62 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194668637), resourceCulture);
        }
    }
    internal static string LocalizedText63 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194668614), resourceCulture);
        }
    }
    internal static string LocalizedText64 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194668654), resourceCulture);
        }
    }
    internal static string LocalizedText65 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194668563), resourceCulture);
        }
    }
    internal static string LocalizedText66 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194668549), resourceCulture);
        }
    }
    internal static System.Drawing.Bitmap LocalizedBitmap01 {
        get {
            object obj = ResourceManager.GetObject(StringTable.Get(-194668588), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    internal static System.Drawing.Bitmap LocalizedBitmap02 {
        get {
            object obj = ResourceManager.GetObject(StringTable.Get(-194668583), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    internal static string LocalizedText67 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194668753), resourceCulture);
        }
    }
    internal static System.Drawing.Bitmap LocalizedBitmap03 {
        get {
            object obj = ResourceManager.GetObject(StringTable.Get(-194668738), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    internal static System.Drawing.Bitmap LocalizedBitmap04 {
        get {
            object obj = ResourceManager.GetObject(StringTable.Get(-194668785), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    internal static System.Drawing.Bitmap LocalizedBitmap05 {
        get {
            object obj = ResourceManager.GetObject(StringTable.Get(-194668773), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    internal static System.Drawing.Bitmap LocalizedBitmap06 {
        get {
            object obj = ResourceManager.GetObject(StringTable.Get(-194668675), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    internal static System.Drawing.Bitmap LocalizedBitmap07 {
        get {
            object obj = ResourceManager.GetObject(StringTable.Get(-194668713), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    internal static string LocalizedText68 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194668873), resourceCulture);
        }
    }
    internal static string LocalizedText69 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194668917), resourceCulture);
        }
    }
    internal static string LocalizedText70 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194668829), resourceCulture);
        }
    }
    internal static string LocalizedText71 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194668857), resourceCulture);
        }
    }
    internal static string LocalizedText72 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194668842), resourceCulture);
        }
    }
    internal static string LocalizedText73 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194669010), resourceCulture);
        }
    }
    internal static string LocalizedText74 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194669000), resourceCulture);
        }
    }
    internal static string LocalizedText75 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194669025), resourceCulture);
        }
    }
    internal static string LocalizedText76 {
        get {
            return ResourceManager.GetString(StringTable.Get(-194668939), resourceCulture);
        }
    }
}
