/*
 * Keeps a player's local account: a User made of a descriptor plus saved profile, inventory,
 * wallet, clothes, contacts and counters, and a UserList recording every known descriptor and the
 * last active one. Local users get negative IDs; converting to guest or registered reloads the
 * descriptor from server JSON, after which the save file and cache folder follow the new ID.
 * UserList wraps those conversions so the list file is saved as well.
 */
namespace Assets.Scripts.Engine.User
{
    using System.IO;
    using System.Linq;
    using Engine.Commerce;
    using Engine.Contact;
    using Engine.Persistence;
    using SimpleJson;
    using global::Assets.Scripts.Engine.Clothing;
    using UnityEngine;

    /// <summary>
    /// Everything marked Persisted is saved to the descriptor's file; the descriptor itself lives
    /// in UserList instead.
    /// </summary>
    public sealed class User : RootPersistable
    {
        public enum UserState
        {
            Offline,
            Guest,
            Registered
        }

        /// <summary>
        /// The save path is taken from the descriptor at construction and taken again on every
        /// Save.
        /// </summary>
        public User(BasePersistable profile, UserDescriptor descriptor)
            : base(descriptor.SaveFilepath)
        {
            this.Profile = profile;
            this.Descriptor = descriptor;

            this.Inventory = new Inventory();
            this.Wallet = new Wallet();
            this.ContactList = new ContactList();
            this.Clothes = new ClothingData();

            // Creates this user's cache folder, which ConvertToGuestUser may later move.
            Directory.CreateDirectory(this.Descriptor.CacheDirectory);
        }

        public int ID { get { return this.Descriptor.UserID; } }
        public string Username { get { return this.Descriptor.Username; } }
        public string DisplayName { get { return this.Descriptor.DisplayName; } }
        public string Gender { get { return this.Descriptor.Gender; } }
        public UserState State { get { return this.Descriptor.State; } }

        public UserDescriptor Descriptor { get; private set; }

        public bool IsGuestUser { get { return this.Descriptor.IsGuestUser; } }
        public bool IsRegisteredUser { get { return this.Descriptor.IsRegisteredUser; } }
        public bool IsOfflineUser { get { return this.Descriptor.IsOfflineUser; } }
        public bool IsOnlineUser { get { return this.Descriptor.IsOnlineUser; } }

        [Persisted]
        public BasePersistable Profile { get; private set; }

        [Persisted]
        public Inventory Inventory { get; private set; }

        [Persisted]
        public Wallet Wallet { get; private set; }

        [Persisted]
        public int ProfilePictureID { get; private set; }

        [Persisted]
        public ClothingData Clothes { get; private set; }

        [Persisted]
        public ContactList ContactList { get; private set; }

        [Persisted]
        public int LoginAmount { get; private set; }

        /// <summary>
        /// Increments the saved login counter; it is written out only on the next Save.
        /// </summary>
        public void Login()
        {
            LoginAmount++;
        }

        /// <summary>
        /// The save path is taken again from the descriptor because it depends on UserID, which a
        /// conversion can change.
        /// </summary>
        public override void Save()
        {
            this.Filepath = this.Descriptor.SaveFilepath;
            base.Save();
        }

        /// <summary>
        /// The old save file is deleted and the old cache folder recorded before the descriptor
        /// changes, since both paths are derived from UserID.
        /// </summary>
        public void ConvertToGuestUser(JsonClass data)
        {
            File.Delete(this.Descriptor.SaveFilepath);

            string oldDirectory = this.Descriptor.CacheDirectory;

            this.Descriptor.ConvertToGuestUser(data);

            string newDirectory = this.Descriptor.CacheDirectory;

            // When the ID is unchanged the new folder already exists, so nothing moves; if a
            // folder for the new ID already exists, the old one stays where it was.
            if (!Directory.Exists(newDirectory))
            {
                Directory.Move(oldDirectory, newDirectory);
            }

            // Saving now writes the data under the new ID's file.
            this.Save();
        }

        /// <summary>
        /// The ID is taken to be unchanged here, so no files or folders move; only the descriptor
        /// updates and the user is saved.
        /// </summary>
        public void ConvertToRegisteredUser(JsonClass data, string password)
        {
            this.Descriptor.ConvertToRegisteredUser(data, password);
            this.Save();
        }

        public void SetProfilePictureID(int id)
        {
            ProfilePictureID = id;
        }
    }

    /// <summary>
    /// Identity and login state of one user, stored in the UserList file; the Persisted names give
    /// its JSON keys.
    /// </summary>
    public class UserDescriptor : BasePersistable
    {
        public UserDescriptor()
        {
        }

        public UserDescriptor(int id)
        {
            this.UserID = id;
            this.State = User.UserState.Offline;
        }

        /// <summary>
        /// State is not set here and so keeps the default, Offline, the first UserState member;
        /// this is what lets GetNextLocalUserID count users created this way.
        /// </summary>
        public UserDescriptor(int id, string displayName)
        {
            this.UserID = id;
            this.DisplayName = displayName;
        }

        [Persisted(PersistedFieldName = "id")]
        public int UserID { get; private set; }

        [Persisted(PersistedFieldName = "username")]
        public string Username { get; private set; }

        [Persisted(PersistedFieldName = "displayName")]
        public string DisplayName { get; private set; }

        [Persisted]
        public string Gender { get; private set; }

        [Persisted(PersistedFieldName = "password")]
        public string Password { get; private set; }

        [Persisted]
        public User.UserState State { get; private set; }

        public bool IsGuestUser { get { return this.State == User.UserState.Guest; } }
        public bool IsRegisteredUser { get { return this.State == User.UserState.Registered; } }
        public bool IsOfflineUser { get { return this.State == User.UserState.Offline; } }
        public bool IsOnlineUser { get { return this.IsGuestUser || this.IsRegisteredUser; } }

        /// <summary>
        /// Both paths come from UserID; for example ID -2 gives
        /// "&lt;persistentDataPath&gt;/-2.json" and the folder "&lt;persistentDataPath&gt;/-2/".
        /// </summary>
        public string SaveFilepath { get { return Application.persistentDataPath + "/" + this.UserID + ".json"; } }
        public string CacheDirectory { get { return Application.persistentDataPath + "/" + this.UserID + "/"; } }

        /// <summary>
        /// State is set before the server data is loaded through FromJson, which can bring a new
        /// UserID.
        /// </summary>
        public void ConvertToGuestUser(JsonClass data)
        {
            this.State = User.UserState.Guest;
            this.FromJson(data);
        }

        /// <summary>
        /// The password is kept on the descriptor and saved with the user list.
        /// </summary>
        public void ConvertToRegisteredUser(JsonClass data, string password)
        {
            this.Password = password;
            this.State = User.UserState.Registered;
            this.FromJson(data);
        }

        public void SetGender(string gender)
        {
            this.Gender = gender;
        }
    }

    /// <summary>
    /// Saved to Users.json in persistentDataPath; it owns the descriptors that users share, so
    /// changes made through a User appear here once the list is saved.
    /// </summary>
    public class UserList : RootPersistable
    {
        public UserList() : base(Application.persistentDataPath + "/Users.json")
        {
            this.KnownUsers = new System.Collections.Generic.List<UserDescriptor>();
        }

        [Persisted]
        public System.Collections.Generic.List<UserDescriptor> KnownUsers { get; private set; }

        [Persisted]
        public int LastActiveUserID { get; set; }

        /// <summary>
        /// Returns the first descriptor whose ID equals LastActiveUserID, or null when none does,
        /// e.g. after RemoveKnownUser sets it to -1.
        /// </summary>
        public UserDescriptor LastActiveUser
        {
            get
            {
                UserDescriptor activeUser = null;

                foreach (UserDescriptor knownUser in this.KnownUsers)
                {
                    if (knownUser.UserID == LastActiveUserID)
                    {
                        activeUser = knownUser;
                        break;
                    }
                }

                return activeUser;
            }
        }

        /// <summary>
        /// Adds the new descriptor to KnownUsers but does not save the list; a later conversion
        /// saves it.
        /// </summary>
        public UserDescriptor CreateNewUserDescriptor()
        {
            int userId = GetNextLocalUserID();
            string name = "Guest Guardian";
            UserDescriptor userDesc = new UserDescriptor(userId, name);

            KnownUsers.Add(userDesc);

            return userDesc;
        }

        /// <summary>
        /// Finds an ID below every offline user's, starting at -1. Example: offline IDs -1 and -3
        /// give min(-1, -2, -4) = -4; with no offline users it returns -1.
        /// </summary>
        private int GetNextLocalUserID()
        {
            System.Collections.Generic.IEnumerable<UserDescriptor> localUsers = KnownUsers.Where(x => x.IsOfflineUser);
            int userId = -1;

            foreach (UserDescriptor user in localUsers)
            {
                userId = Mathf.Min(userId, user.UserID - 1);
            }

            return userId;
        }

        /// <summary>
        /// Sets the last active user ID after conversion so it holds the new ID, then saves the
        /// list.
        /// </summary>
        public void ConvertToGuestUser(User user, SimpleJson.JsonClass data)
        {
            user.ConvertToGuestUser(data);
            this.LastActiveUserID = user.ID;
            Save();
        }

        /// <summary>
        /// Saves the list so the stored password and Registered state are kept.
        /// </summary>
        public void ConvertToRegisteredUser(User user, SimpleJson.JsonClass data, string password)
        {
            user.ConvertToRegisteredUser(data, password);
            Save();
        }

        /// <summary>
        /// Removes every descriptor with that ID and clears the last active ID whichever user was
        /// removed; the list is not saved here.
        /// </summary>
        public void RemoveKnownUser(int userID)
        {
            KnownUsers.RemoveAll(x => x.UserID == userID);
            LastActiveUserID = -1;
        }
    }
}
