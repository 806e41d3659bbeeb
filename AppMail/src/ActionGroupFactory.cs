/*
 * Maps a type to an action group by passing its full name to the string overload, which returns
 * null.
 */
namespace App.Mail {
    using System;
    using Gtk;

    class ActionGroupFactory {

        public static ActionGroup CreateActionGroup(Type t) {
            return CreateActionGroup(t.FullName);
        }

        public static ActionGroup CreateActionGroup(string resource) {

            return null;
        }
    }
}
