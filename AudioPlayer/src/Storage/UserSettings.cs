/*
 * Implements IUserSettings for the settings owner identified by a Guid, which either constructor
 * or the Owner setter supplies.
 */
using System;
using AudioPlayer.Plugin.Storage;

namespace AudioPlayer.Storage
{
    public class UserSettings : IUserSettings
    {
        private Guid _owner;

        public UserSettings()
        {
        }

        public UserSettings(Guid owner)
        {
            _owner = owner;
        }

        #region Properties

        public Guid Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        #endregion

        #region IUserSettings Members

        /// <summary>
        /// The name and value passed in are not kept anywhere by this class.
        /// </summary>
        public void Add <TField> (string name, TField value)
        {
        }

        public void Remove(string name)
        {
            
        }

        /// <summary>
        /// Returns default(TField) for any name, for example 0 for int or null for a reference
        /// type.
        /// </summary>
        public TField Get<TField>(string name)
{
 	        return default (TField);
        }


        #endregion
    }
}
