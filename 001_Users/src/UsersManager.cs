using System;
using System.Collections.Generic;
using UnityPlugin;
using UnityAOT;
namespace Users
{
/// <summary>
/// The UsersManager class is a singleton class that facilitates the management of Xbox Live users on the device.
/// An instance of User is created for each signed-in user, and these objects are accessible via UsersManager.
///
/// The UsersManager is also what handles signing in users, which may cause a system signin prompt to appear. The OnSignInComplete
/// event tells you when the system signin process is complete, regardless if a sysytem signin prompt appears or not
///
/// Registered event methods will be triggered on a worker thread, when all interaction with the plugin from Unity must be on the main rendering thread
/// </summary>
public class UsersManager : IDisposable
{
    /// <summary>
    /// The list of live User objects. UpdateUserListNonDestructively replaces it with a new list
    /// rather than editing it in place, so a reference taken earlier can go stale after any user
    /// event.
    /// </summary>
    public static List<User> Users;
    private static UsersManager gInstance = null;

    /// <summary>
    /// Initializes the native plugin before the constructor registers callbacks, then builds the
    /// user list from the current sign-ins. Calling it again replaces gInstance without disposing
    /// the previous instance.
    /// </summary>
    public static void Create(int creationFlags = 0)
    {
        UsersPlugin.InitializePlugin(creationFlags);
        gInstance = new UsersManager();

        // Must run after the constructor, because that is where Users is first assigned; before
        // that the list is null.
        RefreshUsersList();
    }

    public static void Destroy()
    {
        // Unregisters every native callback; the static Users list and event subscribers are left
        // as they are.
        if( gInstance != null ) gInstance.Dispose();
        gInstance = null;
    }

    private UsersManager()
    {
        // Each thunk is passed through a static delegate field so the delegate stays reachable for
        // as long as native code may call it.
        UsersPlugin.RegisterUsersChangedCallback(gOnUserChangedThunk);
        UsersPlugin.RegisterUserSignedInCallback(gOnUserSignInThunk);
        UsersPlugin.RegisterUserSignedOutCallback(gOnUserSignOutThunk);
        UsersPlugin.RegisterUserDisplayInfoChangedCallback(gOnDisplayInfoChangedThunk);
        UsersPlugin.RegisterUserSignOutStartedCallback(gOnUserSignOutStartedThunk);
        UsersPlugin.RegisterAudioDeviceAddedCallback(gOnAudioDeviceAddedThunk);
        UsersPlugin.RegisterAudioDeviceChangedCallback(gOnAudioDeviceChangedThunk);
        UsersPlugin.RegisterAudioDeviceRemovedCallback(gOnAudioDeviceRemovedThunk);
        Users = new List<User>();
        // Controller pairing and app current user callbacks are registered here and removed in
        // PlatformSpecificCleanup, keeping the two lists symmetric.
        PlatformSpecificInit();
    }

    public void Dispose()
    {
        // Cleanup runs in the reverse order of setup: platform-specific callbacks are removed
        // first, the shared ones after.
        PlatformSpecificCleanup();
        UsersPlugin.RemoveUsersChangedCallback(gOnUserChangedThunk);
        UsersPlugin.RemoveUserSignedInCallback(gOnUserSignInThunk);
        UsersPlugin.RemoveUserSignedOutCallback(gOnUserSignOutThunk);
        UsersPlugin.RemoveUserDisplayInfoChangedCallback(gOnDisplayInfoChangedThunk);
        UsersPlugin.RemoveUserSignOutStartedCallback(gOnUserSignOutStartedThunk);
        UsersPlugin.RemoveAudioDeviceAddedCallback(gOnAudioDeviceAddedThunk);
        UsersPlugin.RemoveAudioDeviceChangedCallback(gOnAudioDeviceChangedThunk);
        UsersPlugin.RemoveAudioDeviceRemovedCallback(gOnAudioDeviceRemovedThunk);
    }

    public static int NumUsers
    {
        // Asks the plugin each time, so during a sign-in or sign-out it can briefly disagree with
        // Users.Count.
        get { return UsersPlugin.GetNumUsers(); }
    }

    /// <summary>
    /// Called anytime the number of users signed into the system changes
    /// </summary>
    public static event OnUserChangeDelegate OnUsersChanged;

    /// <summary>
    /// Called anytime a user signs in, or a user's user information has changed
    /// </summary>
    public static event OnUserObjectHasChangedDelegate OnUserSignIn;

    /// <summary>
    /// Called anytime a user signs out. This notification is given after the user has logged out of xbox live card
    /// </summary>
    public static event OnUserObjectHasChangedDelegate OnUserSignOut;

    /// <summary>
    /// Called anytime a user's user information has changed
    /// </summary>
    public static event OnUserObjectHasChangedDelegate OnDisplayInfoChanged;

    /// <summary>
    /// Called when a system signin prompt completes. Note that for XB1, a confirmation page still needs to
    /// complete after the signin (so it isn't just fully done)
    /// </summary>
    public static event OnSignInCompleteDelegate OnSignInComplete;

    public static event OnUserSignOutStartedDelegate OnSignOutStarted;

    public delegate void OnAudioDeviceAddedDelegate(AudioDeviceAddedEventArgs args);

    public delegate void OnAudioDeviceChangedDelegate(AudioDeviceChangedEventArgs args);

    public delegate void OnAudioDeviceRemovedDelegate(AudioDeviceRemovedEventArgs args);

    public delegate void OnSignOutStartedDelegate(Int32 userId, SignOutDeferral deferral);

    public static event OnAudioDeviceAddedDelegate OnAudioDeviceAdded;

    public static event OnAudioDeviceChangedDelegate OnAudioDeviceChanged;

    public static event OnAudioDeviceRemovedDelegate OnAudioDeviceRemoved;

    /// <summary>
    /// Kept in a static field so the delegate handed to native code is not collected while it is
    /// still registered.
    /// </summary>
    private static ObjectResultCallback gOnAudioDeviceAddedThunk = OnAudioDeviceAddedThunk;
    [MonoPInvokeCallback(typeof(ObjectResultCallback))]
    public static void OnAudioDeviceAddedThunk(UInt32 hresult, IntPtr lresult, IntPtr userData)
    {
        try
        {
            // Args and the user lookup are only built when someone is subscribed, so with no
            // subscriber the event costs nothing.
            if( OnAudioDeviceAdded != null )
            {
                var args = new AudioDeviceAddedEventArgs(lresult);

                // FindUserById returns null for an id not in Users; the Refresh call then throws,
                // and the catch below logs it instead of raising the event.
                args.User = UsersManager.FindUserById(args.UserId);
                args.User.Refresh();

                OnAudioDeviceAdded(args);
            }
        }
        catch (Exception e)
        {
            // Exceptions must not cross back into native code, so every thunk catches and logs
            // them through the plugin.
            UnityPlugin.UsersLog.LogCallbackException(Utils.FormatException(e));
        }
    }

    private static ObjectResultCallback gOnAudioDeviceChangedThunk = OnAudioDeviceChangedThunk;
    [MonoPInvokeCallback(typeof(ObjectResultCallback))]
    public static void OnAudioDeviceChangedThunk(UInt32 hresult, IntPtr lresult, IntPtr userData)
    {
        try
        {
            if( OnAudioDeviceChanged != null)
            {
                var args = new AudioDeviceChangedEventArgs(lresult);

                args.User = UsersManager.FindUserById(args.UserId);
                args.User.Refresh();

                OnAudioDeviceChanged(args);
            }
        }
        catch (Exception e)
        {
            UnityPlugin.UsersLog.LogCallbackException(Utils.FormatException(e));
        }
    }

    private static ObjectResultCallback gOnAudioDeviceRemovedThunk = OnAudioDeviceRemovedThunk;
    [MonoPInvokeCallback(typeof(ObjectResultCallback))]
    public static void OnAudioDeviceRemovedThunk(UInt32 hresult, IntPtr lresult, IntPtr userData)
    {
        try
        {
            if( OnAudioDeviceRemoved != null)
            {
                var args = new AudioDeviceRemovedEventArgs(lresult);

                args.User = UsersManager.FindUserById(args.UserId);
                args.User.Refresh();

                OnAudioDeviceRemoved(args);
            }
        }
        catch (Exception e)
        {
            UnityPlugin.UsersLog.LogCallbackException(Utils.FormatException(e));
        }
    }

    [MonoPInvokeCallback(typeof(OnSignInCompleteDelegate))]
    public static void RequestSignInOnSignInCompleteThunk(int resultType, int userId)
    {
        try
        {
            if( OnSignInComplete != null)
            {
                // The list is only updated when a handler is subscribed, so a signed-in user can
                // be missing from Users until another user event triggers an update.
                UpdateUserListNonDestructively();
                OnSignInComplete(resultType, userId);
            }
        }
        catch (Exception e)
        {
            UnityPlugin.UsersLog.LogCallbackException(Utils.FormatException(e));
        }
    }

    /// <summary>
    /// Request a signin event. This will pop up the signin prompt on both XB1 and Android.
    ///
    /// The OnSignInCompleted event will fire when the signin attempt finished
    /// </summary>
    /// <param name="options">AccountPickerOptions to define what type of sign in prompt is displayed</param>
    public static bool RequestSignIn(AccountPickerOptions options, ulong controllerId = UInt64.MaxValue)
    {
        bool success = UsersPlugin.RequestSignIn(options, controllerId, RequestSignInOnSignInCompleteThunk);
        // A request the plugin rejects never gets the native completion callback, so subscribers
        // receive a completion of (0, -1) straight away instead.
        if (!success && OnSignInComplete != null)
        {
            OnSignInComplete(0, -1);
        }
        return success;
    }

    private static OnUserChangeDelegate gOnUserChangedThunk = OnUsersChangedThunk;
    [MonoPInvokeCallback(typeof(OnUserChangeDelegate))]
    public static void OnUsersChangedThunk(int id, bool wasAdded)
    {
        try
        {
            // Updating first means handlers of OnUsersChanged already see the new user list.
            UpdateUserListNonDestructively();

            if(OnUsersChanged != null)
            {
                OnUsersChanged(id, wasAdded);
            }
        }
        catch (Exception e)
        {
            UnityPlugin.UsersLog.LogCallbackException(Utils.FormatException(e));
        }
    }

    private static OnUserObjectHasChangedDelegate gOnUserSignInThunk = OnUserSignInThunk;
    [MonoPInvokeCallback(typeof(OnUserObjectHasChangedDelegate))]
    public static void OnUserSignInThunk(int id)
    {
        try
        {
            // Updating first lets OnUserSignIn handlers find the new user with FindUserById.
            UpdateUserListNonDestructively();

            if(OnUserSignIn != null)
            {
                OnUserSignIn(id);
            }
        }
        catch (Exception e)
        {
            UnityPlugin.UsersLog.LogCallbackException(Utils.FormatException(e));
        }
    }

    private static OnUserObjectHasChangedDelegate gOnUserSignOutThunk = OnUserSignOutThunk;
    [MonoPInvokeCallback(typeof(OnUserObjectHasChangedDelegate))]
    public static void OnUserSignOutThunk(int id)
    {
        try
        {
            // Subscribers are told before the list is updated, so FindUserById still returns the
            // user that is leaving while they handle the event.
            if( OnUserSignOut != null)
            {
                OnUserSignOut(id);
            }

            UpdateUserListNonDestructively();
        }
        catch (Exception e)
        {
            UnityPlugin.UsersLog.LogCallbackException(Utils.FormatException(e));
        }
    }

    private static OnUserObjectHasChangedDelegate gOnDisplayInfoChangedThunk = OnDisplayInfoChangedThunk;
    [MonoPInvokeCallback(typeof(OnUserObjectHasChangedDelegate))]
    public static void OnDisplayInfoChangedThunk(int id)
    {
        try
        {
            // An unknown id is skipped here but still forwarded to OnDisplayInfoChanged
            // subscribers.
            User foundUser = FindUserById(id);
            if(foundUser != null)
            {
                foundUser.Refresh();
                foundUser.NotifyOfDisplayInfoChange();
            }

            if(OnDisplayInfoChanged != null)
            {
                OnDisplayInfoChanged(id);
            }
        }
        catch (Exception e)
        {
            UnityPlugin.UsersLog.LogCallbackException(Utils.FormatException(e));
        }
    }

    private static OnUserSignOutStartedDelegate gOnUserSignOutStartedThunk = OnUserSignOutStartedThunk;
    [MonoPInvokeCallback(typeof(OnUserSignOutStartedDelegate))]
    public static void OnUserSignOutStartedThunk(int id, IntPtr deferral)
    {
        try
        {
            if( OnSignOutStarted != null)
            {
                // The raw deferral pointer is passed on unchanged; what is done with it is left to
                // the subscriber.
                OnSignOutStarted(id, deferral);
            }
        }
        catch (Exception e)
        {
            UnityPlugin.UsersLog.LogCallbackException(Utils.FormatException(e));
        }
    }

    /// <summary>
    /// This function determines whether or not any user is signed in.
    /// </summary>
    public static bool IsSomeoneSignedIn
    {
        get { return UsersPlugin.IsSignedIn(); }
    }

    /// <summary>
    /// Finds the user of a given id. This is a persistent identifier throughout the app's lifespan. It will not match user index.
    ///
    /// To convert between an id and index, use FindUserIndexById (converts id to index), or FindUserWithIndex (converts index to id)
    ///
    /// To get an id of an existing user, it is userObj.Id.
    /// </summary>
    public static User FindUserById(int id)
    {
        // Linear search over Users; returns null when no user matches, so callers must check the
        // result.
        int usersCount = Users.Count;
        for (int i = 0; i < usersCount; ++i)
        {
            if (Users[i].Id == id)
                return Users[i];
        }
        return null;
    }

    /// <summary>
    /// Matches on the cached User.Index, which is only current as of the last list update.
    /// </summary>
    private static User FindUserWithIndex(int idx)
    {
        int usersCount = Users.Count;
        for (int i = 0; i < usersCount; ++i)
        {
            if (Users[i].Index == idx)
                return Users[i];
        }
        return null;
    }

    /// <summary>
    /// Finds the user of a given id. This is a persistent identifier throughout the app's lifespan. It will not match user index.
    ///
    /// This function overload returns the index (NOT the id) of the user matching the given id.
    ///
    /// To convert between an id and index, use FindUserIndexById (converts id to index)
    ///
    /// To get an id of an existing user, it is userObj.Id
    /// </summary>
    public static int FindUserIdxById(int id)
    {
        // Returns the position in the Users list, not the plugin's index; it is -1 when not found
        // and changes whenever the list is rebuilt.
        int usersCount = Users.Count;
        for (int i = 0; i < usersCount; ++i)
        {
            if (Users[i].Id == id)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Finds the user of trackingid
    /// </summary>
    public static User FindUserByTrackingId(UInt64 trackingId)
    {
        // The plugin index is resolved against the cached Index values; an unknown tracking id
        // gives whatever index the plugin returns for it, and that normally matches no user,
        // giving null.
        int idx = UsersPlugin.FindUserIndexByTrackingId(trackingId);
        return FindUserWithIndex(idx);
    }

    /// <summary>
    /// To get the CommonProfile fields across platform, use GetCommonProfile(int idx,out CommonProfile profile) where idx comes from user.Index
    /// The appropriate user must be signed in for you to receive this information
    /// </summary>
    static public bool GetCommonProfile(int idx, out CommonProfile profile)
    {
        return UsersPlugin.GetCommonProfile(idx, out profile);
    }

    /// <summary>
    /// Finds the index (NOT the id) of the user matching the given id. This only is valid for a given point in time, and can change if user's sign out or sign in.
    ///
    /// This function is potentially useful if you wish to do any platform specific calls not exposed in this plugin that require indices instead of ids
    /// </summary>
    public static int FindUserIndexById(int id)
    {
        return UsersPlugin.FindUserIndexById(id);
    }

    /// <summary>
    /// Rebuilds the user list from scratch. This function should only be used whenever required and is not recommended during regular gameplay unless necessary.
    /// </summary>
    public static void RefreshUsersList()
    {
        // Discards every existing User object, so references held by callers no longer belong to
        // the list and get no removal notice.
        Users.Clear();

        int numUsers = NumUsers;
        for (int i = 0; i < numUsers; ++i)
        {
            Users.Add(new User(i));
        }
    }

    public static void UpdateUserListNonDestructively()
    {
        // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
        for (int i = Users.Count - 1; i >= 0; --i)
        {
            // Ids stay the same for the app's lifetime while indices move, so each user's index is
            // looked up again from its id.
            Users[i].Index = UsersPlugin.FindUserIndexById(Users[i].Id);
            if (Users[i].Index == -1)
            {
                Users[i].NotifyOfUserRemoval();
                Users.RemoveAt(i);
            }
        }

        // The list is rebuilt in plugin index order, reusing surviving User objects and creating
        // one for each new index. For example, with users at indices 0 and 2 after a sign-out and
        // a new count of 3, index 1 gets a new User.
        int updatedNumUsers = NumUsers;
        List<User> newUsers = new List<User>();
        for (int index = 0; index < updatedNumUsers; ++index)
        {
            User newUser = FindUserWithIndex(index);
            if(newUser == null)
            {
                newUser = new User(index);
            }
            newUsers.Add(newUser);
        }
        // The whole list is swapped at once, so code reading Users sees either the old list or the
        // new one, never a half-built one.
        Users = newUsers;
    }

    // Platform specific

    // Event Handling
    public delegate void OnControllerPairingChangedDelegate(string controllerType, UInt64 controllerId/*platform-specific*/, User previousUser, User user);

    /// <summary>
    /// Kept in a static field so the native callback delegate stays alive while it is registered.
    /// </summary>
    private static OnControllerPairingChangedNativeCallback gOnControllerPairingChangedNativeThunk = OnControllerPairingChangedThunk;

    /// <summary>
    /// Called anytime a user pairs an external device (controller, headset) with a signed in user on that device.
    /// </summary>
    public static event OnControllerPairingChangedDelegate OnControllerPairingChanged;


    private static AppCurrentUserChangedCallback gAppCurrentUserChangedThunk = OnAppCurrentUserChangedCallbackThunk;
    /// <summary>
    /// Called anytime the App's current user changes
    /// </summary>
    public static event AppCurrentUserChangedCallback OnAppCurrentUserChanged;

    /// <summary>
    /// Android/Xbox One Specific:
    /// Use two calls to get the device Profile of Users across platform
    ///
    /// To get the PlatformProfile fields, use GetPlatformProfile(int idx,out PlatformProfile profile)
    /// </summary>
    static public bool GetPlatformProfile(int idx, out PlatformProfile profile)
    {
        return UsersPlugin.GetPlatformProfile(idx, out profile);
    }

    /// <summary>
    /// Get the ControllerIds being used by this user
    /// </summary>
    static public List<UInt64> GetPairedControllerIds(int idx)
    {
        // The buffer holds at most this many ids; count says how many of them were filled.
        const int maxControllers = 9;
        int count;
        UInt64[] controllerIds = new UInt64[maxControllers];

        if (!UsersPlugin.GetPairedControllerIds(idx, controllerIds, maxControllers, out count))
        {
            UsersLog.LogError("GetPairedControllerIds failed for user idx " + idx);
            // Null means the plugin call failed, which is different from an empty list, meaning no
            // controllers are paired.
            return null;
        }

        List<UInt64> pairedControllerIds = new List<UInt64>(count);

        for (int i = 0; i < count; ++i)
        {
            pairedControllerIds.Add(controllerIds[i]);
        }

        return pairedControllerIds;
    }

    /// <summary>
    /// Requests a gamer picture on a separate thread if at all possible (depending on platform).
    /// This may or may not be a web request, use the callback to determine when the texture is received or if loading should complete if desired
    ///
    /// Whenever possible, keep this functionality disabled until you intend to show the picture. pictureSize can affect caching
    /// </summary>
    /// <param name="userPictureSize">Requested size of texture in pixels</param>
    /// <param name="texture">Pointer to a texture or WriteableBitmap</param>
    /// <param name="idx">The user index of the user to grab the gamertag from. User idx comes from user.Index, or your own call to FindUserIndexById</param>
    /// <param name="callback">User's callback on success/failure. This should expect to run on another thread</param>
    static public bool GetGamerPictureAsync(int idx, int userPictureSize, IntPtr texture, OnAsyncImageLoadedDelegate callback)
    {
        // Dictionary.Add throws if the same texture already has a request waiting, so each texture
        // can have only one request in flight at a time.
        lock (ImageLoadingCallbacks)
            ImageLoadingCallbacks.Add(texture, callback);
        if (UsersPlugin.GetGamerPictureAsync(idx, userPictureSize, texture, OnPictureAsyncThunk))
            return true;
        // A rejected request gets no result, so its entry is dropped to free the texture
        lock (ImageLoadingCallbacks)
            ImageLoadingCallbacks.Remove(texture);
        return false;
    }

    /// <summary>
    /// Requests an application picture on a separate thread if at all possible (depending on platform).
    /// This may or may not be a web request, use the callback to determine when the texture is received or if loading should complete if desired
    ///
    /// Whenever possible, keep this functionality disabled until you intend to show the picture. pictureSize can affect caching
    /// </summary>
    /// <param name="userPictureSize">Requested size of texture in pixels</param>
    /// <param name="texture">Pointer to a texture or WriteableBitmap</param>
    /// <param name="idx">The user index of the user to grab the gamertag from. User idx comes from user.Index, or your own call to FindUserIndexById</param>
    /// <param name="callback">User's callback on success/failure. This should expect to run on another thread</param>
    static public bool GetApplicationPictureAsync(int idx, int userPictureSize, IntPtr texture, OnAsyncImageLoadedDelegate callback)
    {
        lock (ImageLoadingCallbacks)
            ImageLoadingCallbacks.Add(texture, callback);
        if (UsersPlugin.GetApplicationPictureAsync(idx, userPictureSize, texture, OnPictureAsyncThunk))
            return true;
        lock (ImageLoadingCallbacks)
            ImageLoadingCallbacks.Remove(texture);
        return false;
    }

    /// <summary>
    /// Maps each texture pointer to the callback waiting for it; an entry is removed once its
    /// result arrives.
    /// </summary>
    private static Dictionary<IntPtr, OnAsyncImageLoadedDelegate> ImageLoadingCallbacks = new Dictionary<IntPtr, OnAsyncImageLoadedDelegate>();

    /// <summary>
    /// Sets XboxLiveContext Tracing for a user/live context
    /// </summary>
    /// <param name="id">The Id for user whose Xbox Live context will be traced. This is also available on User objects (User.Id)</param>
    /// <param name="traceLevel">The amount of logging to have. See more in XboxServicesDiagnosticsTraceLevel</param>
    public static void SetTraceLevelForUsersLiveContext(int id, XboxServicesDiagnosticsTraceLevel traceLevel)
    {
        UsersPlugin.SetTraceLevelForUsersLiveContext(id, traceLevel);
    }

    /// <summary>
    /// Finds the user of xuid
    /// </summary>
    public static User FindUserByXUID(string xuid)
    {
        int usersCount = Users.Count;
        for (int i = 0; i < usersCount; ++i)
        {
            // Compares with ordinal string equality, so a null xuid matches only users whose UID
            // is null.
            if (Users[i].UID == xuid)
                return Users[i];
        }
        return null;
    }

    public static User GetAppCurrentUser()
    {
        // The plugin returns an id, not an index, which is why the lookup is FindUserById.
        int id = UsersPlugin.GetAppCurrentUserId();
        return FindUserById(id);
    }

    void PlatformSpecificInit()
    {
        UsersPlugin.RegisterControllerPairingChangedNativeCallback(gOnControllerPairingChangedNativeThunk);
        UsersPlugin.RegisterAppCurrentUserChangedCallback(gAppCurrentUserChangedThunk);
    }

    void PlatformSpecificCleanup()
    {
        UsersPlugin.RemoveControllerPairingChangedNativeCallback(gOnControllerPairingChangedNativeThunk);
        UsersPlugin.RemoveAppCurrentUserChangedCallback(gAppCurrentUserChangedThunk);
    }

    public static void OnPictureAsyncImpl(UInt32 hresult, IntPtr texture, int userId)
    {
        // Unknown textures are ignored. The entry is removed before the handler runs, so the
        // handler can start a new request for the same texture.
        OnAsyncImageLoadedDelegate handler;
        bool known;
        // Results may arrive on another thread while the main thread starts a request
        lock (ImageLoadingCallbacks)
            known = ImageLoadingCallbacks.Remove(texture, out handler);
        if (known)
        {
            if(handler != null)
            {
                handler(hresult, texture, userId);
            }
        }
    }

    [MonoPInvokeCallback(typeof(OnAsyncImageLoadedDelegate))]
    public static void OnPictureAsyncThunk(UInt32 hresult, IntPtr texture, int userId)
    {
        OnPictureAsyncImpl(hresult, texture, userId);
    }

    [MonoPInvokeCallback(typeof(OnControllerPairingChangedNativeCallback))]
    public static void OnControllerPairingChangedThunk(string controllerType, UInt64 controllerId, int previousUserId, int userId)
    {
        try
        {
            if (OnControllerPairingChanged != null)
            {
                User previousUser = FindUserById(previousUserId);
                // Either id can belong to no user, for example when a controller is newly
                // connected or disconnected; then the matching argument is null.
                User user = FindUserById(userId);

                if (previousUser != null)
                {
                    // The cached pairing lists are only updated while OnControllerPairingChanged
                    // has a subscriber, so with none they can fall behind GetPairedControllerIds.
                    previousUser.pairedControllerIds.Remove(controllerId);
                }

                if (user != null)
                {
                    user.pairedControllerIds.Add(controllerId);
                }

                OnControllerPairingChanged(controllerType, controllerId, previousUser, user);
            }
        }
        catch (Exception e)
        {
            UnityPlugin.UsersLog.LogCallbackException(Utils.FormatException(e));
        }
    }

    [MonoPInvokeCallback(typeof(AppCurrentUserChangedCallback))]
    public static void OnAppCurrentUserChangedCallbackThunk()
    {
        try
        {
            if (OnAppCurrentUserChanged != null)
            {
                OnAppCurrentUserChanged();
            }
        }
        catch (Exception e)
        {
            UnityPlugin.UsersLog.LogCallbackException(Utils.FormatException(e));
        }
    }
}
}
