/*
 * Drives the users API step by step. It creates accounts, signs one in, starts UsersManager and
 * subscribes to its events. It then runs sign-in requests, a gamertag change, a deferred sign-out,
 * controller pairing, a current-user change, audio events, profiles, pictures, trace level and the
 * profile, privacy and reputation services, printing what each call and event reports before
 * Destroy.
 */
using System;
using System.Linq;
using Stubs;
using Users;

// Plays the game's part against the stand-in for the native "Users" plug-in (stubs/Users): the
// UsersStub_ calls are the person at the console, everything else is what a game would call.
class Program
{
	/// <summary>
	/// Index is a position among signed-in users and can move after a sign-out, while Id stays
	/// fixed.
	/// </summary>
	static void PrintUsers()
	{
		foreach (var user in UsersManager.Users)
			Console.WriteLine("   User Id={0} Index={1} UID={2} Gamertag={3}", user.Id, user.Index, user.UID, user.Gamertag);
	}

	static void Main()
	{
		// The returned ids are the user ids that every later lookup and service call uses.
		int alice = UsersStub.UsersStub_AddAccount("2533274800000001", "Alice", (int)XboxOneAgeGroup.Adult, 1001, false);
		int bob = UsersStub.UsersStub_AddAccount("2533274800000002", "Bob", (int)XboxOneAgeGroup.Teen, 1002, false);
		int carol = UsersStub.UsersStub_AddAccount("2533274800000003", "Carol", (int)XboxOneAgeGroup.Child, 1003, true);
		// Only alice is signed in before Create. Since no handler is subscribed yet, none of the
		// handlers below sees her sign-in.
		UsersStub.UsersStub_SignIn(alice);

		UsersManager.Create();
		Console.WriteLine("1. Create: {0} user(s) from the current sign-ins", UsersManager.Users.Count);

		// Each handler looks its id up again, so the sign-out line shows whether the user is still
		// listed when that event arrives.
		UsersManager.OnUsersChanged += (id, wasAdded) => Console.WriteLine("   OnUsersChanged({0}, {1})", id, wasAdded);
		UsersManager.OnUserSignIn += id => Console.WriteLine("   OnUserSignIn({0}): {1}", id, UsersManager.FindUserById(id).Gamertag);
		UsersManager.OnUserSignOut += id => Console.WriteLine("   OnUserSignOut({0}): still in Users: {1}", id, UsersManager.FindUserById(id) != null);
		UsersManager.OnDisplayInfoChanged += id => Console.WriteLine("   OnDisplayInfoChanged({0}): {1}", id, UsersManager.FindUserById(id).Gamertag);
		UsersManager.OnSignInComplete += (result, id) => Console.WriteLine("   OnSignInComplete({0}, {1}): in Users: {2}", (ResultType)result, id, UsersManager.FindUserById(id) != null);

		Console.WriteLine("3. RequestSignIn, the picker choosing Bob");
		UsersStub.UsersStub_SetPickerAccount(bob);
		Console.WriteLine("   returned {0}", UsersManager.RequestSignIn(AccountPickerOptions.None));
		PrintUsers();

		Console.WriteLine("2. NumUsers={0} IsSomeoneSignedIn={1} FindUserById({2})={3} FindUserIdxById={4} FindUserIndexById={5}",
			UsersManager.NumUsers, UsersManager.IsSomeoneSignedIn, bob, UsersManager.FindUserById(bob).Gamertag, UsersManager.FindUserIdxById(bob), UsersManager.FindUserIndexById(bob));
		// 1001 is the number passed when alice's account was added. No AddAccount call returned id
		// 99.
		Console.WriteLine("   FindUserByXUID={0} FindUserByTrackingId(1001)={1} unknown id={2}", UsersManager.FindUserByXUID("2533274800000002").Gamertag,
			UsersManager.FindUserByTrackingId(1001).Gamertag, UsersManager.FindUserById(99) == null ? "null" : "found");
		UsersManager.RefreshUsersList();
		Console.WriteLine("   RefreshUsersList: {0} user(s)", UsersManager.Users.Count);

		Console.WriteLine("3. RequestSignIn with nobody chosen, then from an unknown controller");
		// The first request's return value is not printed, so only the handlers show how it went.
		// No controller is paired yet, so id 77 matches none.
		UsersManager.RequestSignIn(AccountPickerOptions.None);
		Console.WriteLine("   returned {0}", UsersManager.RequestSignIn(AccountPickerOptions.None, 77));

		Console.WriteLine("4. Carol signs in, changes gamertag");
		UsersStub.UsersStub_SignIn(carol);
		// FindUserById must find carol right after UsersStub_SignIn, or carolUser is null here.
		// Her User's own handler sits alongside the manager-wide OnDisplayInfoChanged.
		User carolUser = UsersManager.FindUserById(carol);
		carolUser.OnDisplayInfoChanged += id => Console.WriteLine("   Carol's User: display info changed to {0}", carolUser.Gamertag);
		carolUser.OnUserRemoved += id => Console.WriteLine("   Carol's User: removed");
		UsersStub.UsersStub_SetGamertag(carol, "Caroline");

		Console.WriteLine("5. Carol signs out, the game holding a deferral");
		SignOutDeferral deferral = null;
		// Complete below needs this handler to have run inside UsersStub_SignOut. Otherwise
		// deferral is still null.
		UsersManager.OnSignOutStarted += (id, ptr) => { Console.WriteLine("   OnSignOutStarted({0})", id); deferral = new SignOutDeferral(ptr); };
		UsersStub.UsersStub_SignOut(carol);
		Console.WriteLine("   held: NumUsers={0}", UsersManager.NumUsers);
		deferral.Complete();
		deferral.Complete();
		Console.WriteLine("   completed: NumUsers={0}, Carol in Users: {1}", UsersManager.NumUsers, UsersManager.FindUserById(carol) != null);

		Console.WriteLine("6. Controller pairing");
		UsersManager.OnControllerPairingChanged += (type, controllerId, previous, user) => Console.WriteLine("   OnControllerPairingChanged({0}, {1}, {2} -> {3})",
			type, controllerId, previous == null ? "none" : previous.Gamertag, user == null ? "none" : user.Gamertag);
		// Controller 500 is paired with alice first and then with bob, so the second event can
		// report alice as previous and bob as the new user.
		UsersStub.UsersStub_PairController("Gamepad", 500, alice);
		UsersStub.UsersStub_PairController("Gamepad", 500, bob);
		Console.WriteLine("   GetPairedControllerIds(Bob)=[{0}] Alice's list=[{1}] Bob's list=[{2}]", string.Join(",", UsersManager.GetPairedControllerIds(UsersManager.FindUserIndexById(bob))),
			string.Join(",", UsersManager.FindUserById(alice).pairedControllerIds), string.Join(",", UsersManager.FindUserById(bob).pairedControllerIds));

		Console.WriteLine("7. App current user");
		UsersManager.OnAppCurrentUserChanged += () => Console.WriteLine("   OnAppCurrentUserChanged: {0}", UsersManager.GetAppCurrentUser().Gamertag);
		// The handler calls GetAppCurrentUser because the event passes no arguments.
		UsersStub.UsersStub_SetAppCurrentUser(bob);

		Console.WriteLine("8. Audio devices");
		UsersManager.OnAudioDeviceAdded += a => Console.WriteLine("   Added {0} {1}/{2}/{3} for {4}", a.DeviceId, a.DeviceType, a.DeviceCategory, a.DeviceSharing, a.User.Gamertag);
		UsersManager.OnAudioDeviceChanged += a => Console.WriteLine("   Changed {0} {1}/{2}/{3} for {4}", a.DeviceId, a.DeviceType, a.DeviceCategory, a.DeviceSharing, a.User.Gamertag);
		UsersManager.OnAudioDeviceRemoved += a => Console.WriteLine("   Removed {0} for {1}", a.DeviceId, a.User.Gamertag);
		// Each handler reads a.User.Gamertag, so User must already be set on the args when they
		// are raised. AudioDeviceEventArgs itself leaves it null.
		UsersStub.UsersStub_RaiseAudioDeviceEvent(0, alice, "headset-1", AudioDeviceType.Capture, AudioDeviceCategory.Communications, AudioDeviceSharing.Exclusive);
		UsersStub.UsersStub_RaiseAudioDeviceEvent(1, alice, "headset-1", AudioDeviceType.Render, AudioDeviceCategory.Voice, AudioDeviceSharing.Shared);
		UsersStub.UsersStub_RaiseAudioDeviceEvent(2, alice, "headset-1", AudioDeviceType.Render, AudioDeviceCategory.Voice, AudioDeviceSharing.Shared);

		Console.WriteLine("9. Profiles");
		CommonProfile common;
		PlatformProfile platform;
		// Index 1 is the second signed-in position. Only three accounts exist, so index 5 matches
		// no user, and only the bool that GetCommonProfile returns is printed for it.
		UsersManager.GetCommonProfile(1, out common);
		UsersManager.GetPlatformProfile(1, out platform);
		Console.WriteLine("   index 1: Id={0} Flags={1} XboxUserId={2} Gamertag={3} AgeGroup={4}; index 5: {5}", common.Id, common.Flags, common.XboxUserId, common.Gamertag,
			platform.AgeGroup, UsersManager.GetCommonProfile(5, out common));

		Console.WriteLine("10. Pictures");
		int size = Picture.GetDimension(Picture.Size.Large);
		UsersManager.GetGamerPictureAsync(0, size, new IntPtr(1), (hr, texture, id) => Console.WriteLine("   gamer picture {0}px for user {1}: 0x{2:X8}", size, id, hr));
		UsersManager.GetApplicationPictureAsync(0, size, new IntPtr(2), (hr, texture, id) => Console.WriteLine("   application picture for user {0}: 0x{1:X8}", id, hr));
		// Index 9 lies past every possible signed-in user. Its callback prints the HRESULT as
		// eight hex digits.
		UsersManager.GetGamerPictureAsync(9, size, new IntPtr(3), (hr, texture, id) => Console.WriteLine("   gamer picture for index 9: 0x{0:X8}", hr));

		UsersManager.SetTraceLevelForUsersLiveContext(alice, XboxServicesDiagnosticsTraceLevel.Verbose);
		// The plug-in's level comes back as an int and is cast to the enum to print its name.
		Console.WriteLine("11. Trace level in the plug-in: {0}", (XboxServicesDiagnosticsTraceLevel)UsersStub.UsersStub_GetTraceLevel(alice));

		UsersManager.OnAppCurrentUserChanged += () => { throw new InvalidOperationException("subscriber failed"); };
		UsersStub.UsersStub_SetAppCurrentUser(alice);
		// Split('\n')[0] keeps the first log line. In text from Utils.FormatException, that line
		// holds the exception type and message, and the stack trace follows.
		Console.WriteLine("   A throwing subscriber was logged: {0}", UsersStub.GetLastLog().Split('\n')[0]);

		Console.WriteLine("Services, asked by Alice");
		// carolXuid is the string that carol's account was created with.
		string bobXuid = UsersManager.FindUserById(bob).UID, carolXuid = "2533274800000003";
		// If the service returns a GetObjectAsyncOp, Result is set only on success. That is why
		// the unknown-id request reads Succeeded and HResult instead.
		ProfileService.GetUserProfileAsync(alice, bobXuid, op => Console.WriteLine("   GetUserProfileAsync: {0} {1}", op.Result.XboxUserId, op.Result.Gamertag));
		ProfileService.GetUserProfilesAsync(alice, new[] { bobXuid, carolXuid }, op => Console.WriteLine("   GetUserProfilesAsync: {0}", string.Join(", ", op.Result.Select(p => p.Gamertag))));
		ProfileService.GetUserProfilesAsync(alice, null, op => Console.WriteLine("   GetUserProfilesAsync(null): {0} profile(s)", op.Result.Length));
		ProfileService.GetUserProfileAsync(alice, "42", op => Console.WriteLine("   GetUserProfileAsync(unknown): succeeded {0}, 0x{1:X8}", op.Succeeded, op.HResult));
		// If the native start is refused, Validate marks the op complete with E_FAIL at once, so
		// both properties can be read without a callback. The null callback is skipped.
		var notStarted = ProfileService.GetUserProfileAsync(carol, bobXuid, null);
		Console.WriteLine("   asked by signed-out Carol: complete {0}, succeeded {1}", notStarted.IsComplete, notStarted.Succeeded);

		UsersStub.UsersStub_SetMuteList(alice, new[] { bobXuid }, 1);
		UsersStub.UsersStub_SetAvoidList(alice, new[] { carolXuid }, 1);
		// op.Result is a cached list of id strings, so string.Join enumerates it directly.
		PrivacyService.GetMuteListAsync(alice, op => Console.WriteLine("   GetMuteListAsync: [{0}]", string.Join(", ", op.Result)));
		PrivacyService.GetAvoidListAsync(alice, op => Console.WriteLine("   GetAvoidListAsync: [{0}]", string.Join(", ", op.Result)));
		PrivacyService.CheckPermissionWithTargetUserAsync(alice, "CommunicateUsingVoice", bobXuid, op => Console.WriteLine("   CheckPermission CommunicateUsingVoice with Bob: allowed {0} [{1}]",
			op.Result.IsAllowed, string.Join(", ", op.Result.DenyReasons.Select(r => r.Reason))));
		// The outer loop walks one result per target, and the inner loop walks that target's
		// Items. Each item's DenyReasons is read through the item's own pointer.
		PrivacyService.CheckMultiplePermissionsWithMultipleTargetUsersAsync(alice, new[] { "CommunicateUsingText", "PlayMultiplayer" }, new[] { bobXuid, carolXuid }, op =>
		{
			foreach (var target in op.Result)
				foreach (var item in target.Items)
					Console.WriteLine("   CheckMultiplePermissions {0} {1}: allowed {2} [{3}]", target.XboxUserId, item.PermissionRequested, item.IsAllowed, string.Join(", ", item.DenyReasons.Select(r => r.Reason)));
		});

		// Times go in as FILETIME values, which is the form Utils.MarshalCachedDateTime turns back
		// into a DateTime.
		UsersStub.UsersStub_AddReputation(alice, 80, 70, 90, 60, (ulong)new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToFileTimeUtc());
		UsersStub.UsersStub_AddReputation(alice, 85, 75, 95, 65, (ulong)DateTime.UtcNow.ToFileTimeUtc());
		ReputationService.GetReputationHistoryAsync(alice, op =>
		{
			foreach (var r in op.Result)
				Console.WriteLine("   GetReputationHistoryAsync: {0} overall {1} fairplay {2} communications {3} content {4} on {5:yyyy-MM-dd}", r.XboxUserId, r.OverallReputation,
					r.FairplayReputation, r.CommunicationsReputation, r.UserGeneratedContentReputation, r.DateCreated);
		});
		// One day in ticks is 86,400 s × 10,000,000 = 864,000,000,000, in the same 100 ns unit as
		// FILETIME.
		ReputationService.GetReputationHistoryAsyncEx(alice, (ulong)TimeSpan.FromDays(1).Ticks, op => Console.WriteLine("   GetReputationHistoryAsyncEx(1 day): {0} snapshot(s)", op.Result.Length));
		ReputationService.SubmitReputationFeedbackAsync(alice, bobXuid, ReputationFeedbackType.PositiveHelpfulPlayer, "session-1", "great teammate", "clip-7",
			op => Console.WriteLine("   SubmitReputationFeedbackAsync(Bob): succeeded {0}; recorded [{1}]", op.Succeeded, string.Join(" | ", UsersStub.GetFeedback(0))));
		ReputationService.SubmitReputationFeedbackAsync(alice, "42", ReputationFeedbackType.FairPlayQuitter, "session-1", "left", "", op => Console.WriteLine("   SubmitReputationFeedbackAsync(unknown): succeeded {0}", op.Succeeded));
		// If this op is an ActionAsyncOp, Complete catches the throw and passes the formatted text
		// to the logger.
		ReputationService.SubmitReputationFeedbackAsync(alice, bobXuid, ReputationFeedbackType.FairPlayKicked, "session-2", "", "", op => { throw new InvalidOperationException("callback failed"); });
		Console.WriteLine("   A throwing callback was logged: {0}", UsersStub.GetLastLog().Split('\n')[0]);

		// Any handler line printed after Destroy would come from a callback that is still
		// registered.
		UsersManager.Destroy();
		UsersStub.UsersStub_SignIn(carol);
		Console.WriteLine("1. Destroy: no event after it");
	}
}
