/*
 * Records in a static flag that MarkInitialized has run; later calls leave it true.
 */
namespace App.Mail {
    using Gtk;

    class WidgetInitializer {

        static bool initialized;

        internal static void MarkInitialized(Widget widget) {

            if (!initialized) {
                initialized = true;
            }

        }
    }
}
