/*
 * Returns a Pixbuf for an icon name at a GTK icon size. It tries the widget's stock rendering
 * first, then the default icon theme at the size's width. If both fail it retries with a fallback
 * name from the table, and as a last step draws a placeholder.
 */
namespace App.Mail {

    using System;
    using Gtk;
    using Gdk;
    using Localization;

    class IconLoader {

        public static Pixbuf LoadIcon(Widget w, string iconName, IconSize iconSize) {

            Pixbuf image = w.RenderIcon(iconName, iconSize, null);

            if (image != null) {
                return image;
            }

            int width, height;
            Icon.SizeLookup(iconSize, out width, out height);
            try {

                return IconTheme.Default.LoadIcon(iconName, width, 0);

            } catch (Exception) {

                // The recursion ends because a failure on the fallback name itself goes to the
                // drawing branch.
                if (iconName != StringTable.GetString680()) {

                    return LoadIcon(w, StringTable.GetString680(), iconSize);
                } else {
                    // Draws a square of the size's width with a white fill, black border and red X
                    // inset by a quarter; at width 16 the lines run from 4,4 to 11,11 and from
                    // 11,4 to 4,11.
                    Pixmap canvas = new Pixmap(Gdk.Screen.Default.RootWindow, width, width);
                    Gdk.GC gc = new Gdk.GC(canvas);

                    gc.RgbFgColor = new Gdk.Color(255, 255, 255);
                    canvas.DrawRectangle(gc, true, 0, 0, width, width);
                    gc.RgbFgColor = new Gdk.Color(0, 0, 0);
                    canvas.DrawRectangle(gc, false, 0, 0, width - 1, width - 1);
                    gc.SetLineAttributes(3, LineStyle.Solid, CapStyle.Round, JoinStyle.Round);
                    gc.RgbFgColor = new Gdk.Color(255, 0, 0);
                    canvas.DrawLine(gc, width / 4, width / 4, width - 1 - width / 4, width - 1 - width / 4);
                    canvas.DrawLine(gc, width - 1 - width / 4, width / 4, width / 4, width - 1 - width / 4);
                    return Pixbuf.FromDrawable(canvas, canvas.Colormap, 0, 0, 0, 0, width, width);
                }
            }
        }
    }
}
