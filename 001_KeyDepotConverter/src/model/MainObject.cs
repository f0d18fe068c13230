/*
 * Root object of the decrypted safe XML. Its fields start filled, so a new instance already has
 * empty collections and empty user and safe records; Program reads only _passwordEntries.
 */
using System.Collections.ObjectModel;

namespace KeyDepotConverter.model
{
    public class MainObject
    {
        public UserEntry _userEntry =new UserEntry();
        public SafeEntry _safeEntry = new SafeEntry();
        public ObservableCollection<PasswordEntry> _passwordEntries = new ObservableCollection<PasswordEntry>();
        public ObservableCollection<CategoryEntry> _categoryEntries= new ObservableCollection<CategoryEntry>();
    }
}
