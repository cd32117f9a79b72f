// Stand-in for the maker's profiles library: the name of the chosen player profile.
using Cyvatix.Core;

namespace Cyvatix.Profiles
{
    public class ProfilesManager : SingletonGlobal<ProfilesManager>
    {
        /// <summary>
        /// Empty until a profile is chosen.
        /// </summary>
        public string CurrentProfileName = string.Empty;
    }
}
