/*
 * Tests UsersManager and User by driving them through UsersStub calls that sign accounts in and
 * out, rename them, pair controllers and raise audio device events. The effects come back as
 * UsersManager and User events and as changes to the Users list. AddAccount and SignIn come from
 * UsersTestBase. Each assertion runs right after the UsersStub call, so the tests rely on events
 * being raised before that call returns. They cover building users at Create, lookups by several
 * keys, sign-out deferrals, picture requests from one or many threads, trace levels, and logging
 * of exceptions thrown by subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;
using Users;
using Xunit;

public class UsersManagerTests : UsersTestBase
{
    [Fact]
    public void CreateBuildsUsersFromSignInsAndDestroyStopsEvents()
    {
        // The account is added while the manager is running, but it signs in only after Destroy.
        int early = AddAccount("Early");
        UsersManager.Destroy();
        UsersStub.UsersStub_SignIn(early);
        // Create reads the accounts already signed in, so Early is present without any sign-in
        // event having reached the manager.
        UsersManager.Create();
        Assert.Equal("Early", Assert.Single(UsersManager.Users).Gamertag);

        var events = new List<int>();
        // Subscribed after Create, so the Destroy below is what must stop the event from reaching
        // it.
        UsersManager.OnUserSignIn += events.Add;
        UsersManager.Destroy();
        UsersStub.UsersStub_SignIn(AddAccount("Late"));
        Assert.Empty(events);
    }

    [Fact]
    public void LookUpsFindUsersByIdXuidAndTrackingId()
    {
        User first = SignIn("First");
        // Added directly to give the account a tracking id, 555, for FindUserByTrackingId below.
        int tracked = UsersStub.UsersStub_AddAccount("2533274899990001", "Second", (int)XboxOneAgeGroup.Adult, 555, false);
        UsersStub.UsersStub_SignIn(tracked);
        // The id returned by UsersStub_AddAccount is also the User's Id.
        User second = UsersManager.FindUserById(tracked);
        Assert.Equal(2, UsersManager.NumUsers);
        Assert.True(UsersManager.IsSomeoneSignedIn);
        Assert.Same(second, UsersManager.FindUserById(second.Id));
        // Both index lookups give the position in Users: First is at 0 and Second at 1.
        Assert.Equal(1, UsersManager.FindUserIdxById(second.Id));
        Assert.Equal(1, UsersManager.FindUserIndexById(second.Id));
        Assert.Same(first, UsersManager.FindUserByXUID(first.UID));
        Assert.Same(second, UsersManager.FindUserByTrackingId(555));
        CommonProfile profile;
        // GetCommonProfile takes an index, here 1 for Second, not an id.
        Assert.True(UsersManager.GetCommonProfile(1, out profile));
        Assert.Equal(second.UID, profile.XboxUserId);

        // Unknown ids find nobody
        Assert.Null(UsersManager.FindUserById(12345));
        Assert.Equal(-1, UsersManager.FindUserIdxById(12345));
        Assert.Equal(-1, UsersManager.FindUserIndexById(12345));
        Assert.Null(UsersManager.FindUserByXUID("0"));
        Assert.Null(UsersManager.FindUserByTrackingId(1));

        // RefreshUsersList builds new User objects, so older references no longer match, but the
        // ids keep their order.
        UsersManager.RefreshUsersList();
        Assert.NotSame(first, UsersManager.Users[0]);
        Assert.Equal(new[] { first.Id, second.Id }, UsersManager.Users.Select(u => u.Id));
    }

    [Fact]
    public void RequestSignInCompletesWithTheChosenUserAlreadyInUsers()
    {
        int chosen = AddAccount("Chosen");
        var completions = new List<(int, int, bool)>();
        // The handler records whether the chosen user is already in Users when completion is
        // raised.
        UsersManager.OnSignInComplete += (result, id) => completions.Add((result, id, UsersManager.FindUserById(id) != null));

        // This applies to the next request only. The second request below finds nobody chosen.
        UsersStub.UsersStub_SetPickerAccount(chosen);
        Assert.True(UsersManager.RequestSignIn(AccountPickerOptions.None));
        // Nobody chosen: the picker is canceled
        Assert.True(UsersManager.RequestSignIn(AccountPickerOptions.None));
        // A controller the plug-in does not know: the request is refused
        Assert.False(UsersManager.RequestSignIn(AccountPickerOptions.None, 424242));

        // Even the refused request raises OnSignInComplete, with result 0 and id -1, as does the
        // canceled one.
        Assert.Equal(new[] { ((int)ResultType.Completed, chosen, true), ((int)ResultType.Canceled, -1, false), (0, -1, false) }, completions);
    }

    [Fact]
    public void UserEventsKeepUsersCurrent()
    {
        User stays = SignIn("Stays");
        var log = new List<string>();
        // Each handler reads manager state at the moment it runs, so the log shows where each
        // event falls relative to changes in Users.
        UsersManager.OnUsersChanged += (id, added) => log.Add("changed " + id + " " + added + " " + UsersManager.Users.Count);
        UsersManager.OnUserSignIn += id => log.Add("in " + UsersManager.FindUserById(id).Gamertag);
        UsersManager.OnUserSignOut += id => log.Add("out " + (UsersManager.FindUserById(id) != null));
        UsersManager.OnDisplayInfoChanged += id => log.Add("display " + UsersManager.FindUserById(id).Gamertag);

        int leaving = AddAccount("Leaving");
        UsersStub.UsersStub_SignIn(leaving);
        User user = UsersManager.FindUserById(leaving);
        user.OnDisplayInfoChanged += id => log.Add("own display " + id);
        user.OnUserRemoved += id => log.Add("own removal " + id);
        // A rename raises the User's own OnDisplayInfoChanged before the manager's event, and
        // Gamertag already holds the new name.
        UsersStub.UsersStub_SetGamertag(leaving, "Renamed");
        Assert.Equal("Renamed", user.Gamertag);
        // Sign-out raises OnUserSignOut while the user is still in Users. Then comes the User's
        // OnUserRemoved, and last OnUsersChanged with added false, once the count has dropped to
        // 1.
        UsersStub.UsersStub_SignOut(leaving);

        // On sign-in, OnUsersChanged comes first, already counting two users, and OnUserSignIn
        // follows.
        Assert.Equal(new[] { "changed " + leaving + " True 2", "in Leaving", "own display " + leaving, "display Renamed",
            "out True", "own removal " + leaving, "changed " + leaving + " False 1" }, log);
        Assert.Null(UsersManager.FindUserById(leaving));
        // Stays was signed in first, so removing the later user leaves its index at 0.
        Assert.Equal(0, stays.Index);
    }

    [Fact]
    public void SignOutWaitsForAnOwnedDeferral()
    {
        User user = SignIn("Deferred");
        var signedOut = new List<int>();
        SignOutDeferral deferral = null;
        // The handler keeps the deferral, so the sign-out waits until the deferral is completed.
        UsersManager.OnSignOutStarted += (id, ptr) => deferral = new SignOutDeferral(ptr);
        UsersManager.OnUserSignOut += signedOut.Add;

        UsersStub.UsersStub_SignOut(user.Id);
        // Nothing has signed out yet, and the user is still counted.
        Assert.Empty(signedOut);
        Assert.Equal(1, UsersManager.NumUsers);
        // Completing the deferral finishes the sign-out within this call.
        deferral.Complete();
        Assert.Equal(new[] { user.Id }, signedOut);
        Assert.Equal(0, UsersManager.NumUsers);
        // A second Complete, and a Dispose after completion, raise no second sign-out.
        deferral.Complete();
        deferral.Dispose();
        Assert.Single(signedOut);

        // A deferral disposed inside the handler lets the sign-out finish at once
        User other = SignIn("Other");
        UsersManager.OnSignOutStarted += (id, ptr) => new SignOutDeferral(ptr).Dispose();
        UsersStub.UsersStub_SignOut(other.Id);
        Assert.Equal(other.Id, signedOut.Last());
    }

    [Fact]
    public void ControllerPairingMovesTheIdBetweenUsers()
    {
        User a = SignIn("PadA");
        User b = SignIn("PadB");
        var changes = new List<(string, ulong, User, User)>();
        UsersManager.OnControllerPairingChanged += (type, id, previous, user) => changes.Add((type, id, previous, user));

        // Pairing pad 31 with A raises a change with no previous user. Pairing it again with B
        // names A as the previous user.
        UsersStub.UsersStub_PairController("Gamepad", 31, a.Id);
        UsersStub.UsersStub_PairController("Gamepad", 31, b.Id);
        Assert.Equal(new[] { ("Gamepad", 31UL, (User)null, a), ("Gamepad", 31UL, a, b) }, changes);
        // The id leaves A's list when it moves to B.
        Assert.Empty(a.pairedControllerIds);
        Assert.Equal(new ulong[] { 31 }, b.pairedControllerIds);
        // GetPairedControllerIds takes an index, not an id.
        Assert.Equal(new ulong[] { 31 }, UsersManager.GetPairedControllerIds(b.Index));
        // A new User reads its pairing from the plug-in; an unknown index gives null
        Assert.Equal(new ulong[] { 31 }, new User(b.Index).pairedControllerIds);
        Assert.Null(UsersManager.GetPairedControllerIds(9));
    }

    [Fact]
    public void AppCurrentUserChangeIsRaisedAndReadBack()
    {
        User user = SignIn("Current");
        User seen = null;
        // The event carries no arguments, so the handler reads the current user back from the
        // manager.
        UsersManager.OnAppCurrentUserChanged += () => seen = UsersManager.GetAppCurrentUser();
        UsersStub.UsersStub_SetAppCurrentUser(user.Id);
        Assert.Same(user, seen);
        // Passing -1 clears the current user, which then reads back as null.
        UsersStub.UsersStub_SetAppCurrentUser(-1);
        Assert.Null(seen);
    }

    [Fact]
    public void AudioDeviceEventsCarryTheDeviceAndTheUser()
    {
        User user = SignIn("Listener");
        var seen = new List<AudioDeviceEventArgs>();
        UsersManager.OnAudioDeviceAdded += seen.Add;
        UsersManager.OnAudioDeviceChanged += seen.Add;
        UsersManager.OnAudioDeviceRemoved += seen.Add;
        // All three handlers add to one list, so seen holds the arguments in the order raised:
        // kind 0 first, then 1, then 2.
        UsersStub.UsersStub_RaiseAudioDeviceEvent(0, user.Id, "mic", AudioDeviceType.Capture, AudioDeviceCategory.Communications, AudioDeviceSharing.Exclusive);
        UsersStub.UsersStub_RaiseAudioDeviceEvent(1, user.Id, "mic", AudioDeviceType.Render, AudioDeviceCategory.Multimedia, AudioDeviceSharing.Shared);
        UsersStub.UsersStub_RaiseAudioDeviceEvent(2, user.Id, "mic", AudioDeviceType.Render, AudioDeviceCategory.Voice, AudioDeviceSharing.Private);

        Assert.IsType<AudioDeviceAddedEventArgs>(seen[0]);
        Assert.IsType<AudioDeviceChangedEventArgs>(seen[1]);
        Assert.IsType<AudioDeviceRemovedEventArgs>(seen[2]);
        // Every argument resolves User to the same object that Users holds.
        Assert.All(seen, e => { Assert.Equal(user.Id, e.UserId); Assert.Equal("mic", e.DeviceId); Assert.Same(user, e.User); });
        Assert.Equal((AudioDeviceType.Capture, AudioDeviceCategory.Communications, AudioDeviceSharing.Exclusive), (seen[0].DeviceType, seen[0].DeviceCategory, seen[0].DeviceSharing));
        Assert.Equal((AudioDeviceType.Render, AudioDeviceCategory.Voice, AudioDeviceSharing.Private), (seen[2].DeviceType, seen[2].DeviceCategory, seen[2].DeviceSharing));
    }

    [Fact]
    public void ProfilesAreReadForAnIndex()
    {
        // A guest account, whose profile must carry both the signed-in and guest flags.
        User guest = SignIn("Guest", guest: true);
        CommonProfile common;
        PlatformProfile platform;
        Assert.True(UsersManager.GetCommonProfile(guest.Index, out common));
        Assert.Equal((guest.Id, ProfileFlags.kIsSignedIn | ProfileFlags.kIsGuest, "Guest"), (common.Id, common.Flags, common.Gamertag));
        Assert.True(guest.IsGuest && guest.IsSignedIn);
        Assert.True(UsersManager.GetPlatformProfile(guest.Index, out platform));
        Assert.Equal(XboxOneAgeGroup.Teen, platform.AgeGroup);
        // Index 5 is past the signed-in users, so both profile reads return false.
        Assert.False(UsersManager.GetCommonProfile(5, out common));
        Assert.False(UsersManager.GetPlatformProfile(5, out platform));
    }

    [Fact]
    public void PictureRequestsCallBackForTheirTexture()
    {
        User user = SignIn("Pictured");
        var results = new List<(uint, IntPtr, int)>();
        // Small maps to a dimension of 64. The IntPtr passed in comes back in the callback along
        // with the user's id.
        Assert.True(UsersManager.GetGamerPictureAsync(user.Index, Picture.GetDimension(Picture.Size.Small), new IntPtr(10), (hr, t, id) => results.Add((hr, t, id))));
        Assert.True(UsersManager.GetApplicationPictureAsync(user.Index, 208, new IntPtr(11), (hr, t, id) => results.Add((hr, t, id))));
        // An index nobody holds fails the request
        Assert.True(UsersManager.GetGamerPictureAsync(7, 64, new IntPtr(12), (hr, t, id) => results.Add((hr, t, id))));

        // All three callbacks have run by now, in request order. The two valid requests succeed
        // with 0.
        Assert.Equal(((uint)0, new IntPtr(10), user.Id), results[0]);
        Assert.Equal(((uint)0, new IntPtr(11), user.Id), results[1]);
        // The failure for index 7 is a negative code when read as an int.
        Assert.True((int)results[2].Item1 < 0);
        Assert.Equal(new IntPtr(12), results[2].Item2);
        // The texture is free again for a new request
        Assert.True(UsersManager.GetGamerPictureAsync(user.Index, 64, new IntPtr(10), null));
        // A request the plugin rejects leaves its texture free to be asked for again
        Assert.False(UsersManager.GetGamerPictureAsync(user.Index, 64, IntPtr.Zero, null));
        Assert.False(UsersManager.GetApplicationPictureAsync(user.Index, 64, IntPtr.Zero, null));
        Assert.Equal(new[] { 64, 208, 424, 1080 }, new[] { Picture.Size.Small, Picture.Size.Medium, Picture.Size.Large, Picture.Size.ExtraLarge }.Select(Picture.GetDimension));
    }

    [Fact]
    public void PictureRequestsFromSeveralThreadsEachGetTheirResult()
    {
        User user = SignIn("Pictured");
        int results = 0;
        // Four threads each issue 20000 requests, with texture pointers built as t*100000+i, so no
        // two requests use the same texture.
        var threads = Enumerable.Range(1, 4).Select(t => new System.Threading.Thread(() =>
        {
            for (int i = 0; i < 20000; ++i)
                UsersManager.GetGamerPictureAsync(user.Index, 64, new IntPtr(t * 100000 + i), (hr, tex, id) => System.Threading.Interlocked.Increment(ref results));
        })).ToList();
        threads.ForEach(t => t.Start());
        threads.ForEach(t => t.Join());
        // 4 × 20000 = 80000, so every request's callback ran exactly once.
        Assert.Equal(80000, results);
    }

    [Fact]
    public void TraceLevelReachesThePlugin()
    {
        User user = SignIn("Traced");
        // Takes the user id, not an index.
        UsersManager.SetTraceLevelForUsersLiveContext(user.Id, XboxServicesDiagnosticsTraceLevel.Warning);
        // UsersStub_GetTraceLevel reads back the level stored for that id.
        Assert.Equal((int)XboxServicesDiagnosticsTraceLevel.Warning, UsersStub.UsersStub_GetTraceLevel(user.Id));
    }

    [Fact]
    public void AThrowingSubscriberIsLoggedAndTheNextEventStillArrives()
    {
        var signIns = new List<int>();
        // The handler records the id, then throws during the sign-in.
        UsersManager.OnUserSignIn += id => { signIns.Add(id); throw new InvalidOperationException("subscriber " + id); };
        User user = SignIn("Thrower");
        // The logged text starts with the exception's type and message, and the sign-in still adds
        // the user.
        Assert.StartsWith("System.InvalidOperationException: subscriber " + user.Id, UsersStub.GetLastLog());
        Assert.Contains(user, UsersManager.Users);

        // An audio event for an id no User has is logged, not raised
        var audio = new List<AudioDeviceEventArgs>();
        UsersManager.OnAudioDeviceAdded += audio.Add;
        UsersStub.UsersStub_RaiseAudioDeviceEvent(0, 9999, "x", AudioDeviceType.Capture, AudioDeviceCategory.Voice, AudioDeviceSharing.Shared);
        Assert.Empty(audio);
        // What gets logged is a NullReferenceException, not an exception from a subscriber.
        Assert.StartsWith("System.NullReferenceException", UsersStub.GetLastLog());
    }
}
