/*
 * Tests ProfileService, PrivacyService and ReputationService. Each request is started for the
 * signed-in user Me and answered through a callback that receives the operation object. The
 * constructor signs in Me and Friend. UsersStub calls set mute lists, avoid lists and reputation
 * entries before a request, and read back submitted feedback and live native object counts after
 * it. The assertions follow the start calls directly, so the tests expect callbacks to have run by
 * then. They cover results, failures, logged callback exceptions, and freeing of native lists and
 * elements once each in any disposal order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;
using UnityAOT;
using Users;
using Xunit;

public class UsersServicesTests : UsersTestBase
{
    User me, friend;

    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts with these two users signed
    /// in.
    /// </summary>
    public UsersServicesTests()
    {
        me = SignIn("Me");
        friend = SignIn("Friend");
    }

    [Fact]
    public void ProfilesComeBackWithTheirGamertags()
    {
        XboxUserProfile one = null;
        // Takes the requesting user's id and the target's XUID.
        ProfileService.GetUserProfileAsync(me.Id, friend.UID, op => one = op.Result);
        Assert.Equal((friend.UID, "Friend"), (one.XboxUserId, one.Gamertag));

        XboxUserProfileList many = null;
        // Succeeded is read from the returned operation, since its callback has already run.
        var op2 = ProfileService.GetUserProfilesAsync(me.Id, new[] { friend.UID, me.UID }, op => many = op.Result);
        Assert.True(op2.Succeeded);
        // Profiles come back in the order the XUIDs were asked for.
        Assert.Equal(new[] { "Friend", "Me" }, many.Select(p => p.Gamertag));
        // A null XUID array still calls back, with an empty list.
        ProfileService.GetUserProfilesAsync(me.Id, null, op => many = op.Result);
        Assert.Equal(0u, many.Length);
    }

    [Fact]
    public void MuteAndAvoidListsComeBackAsSet()
    {
        // The count argument matches the array length.
        UsersStub.UsersStub_SetMuteList(me.Id, new[] { "100", "101" }, 2);
        UsersStub.UsersStub_SetAvoidList(me.Id, new[] { "200" }, 1);
        MuteList mute = null;
        AvoidList avoid = null;
        PrivacyService.GetMuteListAsync(me.Id, op => mute = op.Result);
        PrivacyService.GetAvoidListAsync(me.Id, op => avoid = op.Result);
        Assert.Equal(new[] { "100", "101" }, mute);
        Assert.Equal(new[] { "200" }, avoid);
        // Friend has no lists set, so an empty avoid list comes back.
        PrivacyService.GetAvoidListAsync(friend.Id, op => avoid = op.Result);
        Assert.Empty(avoid);
    }

    [Fact]
    public void PermissionChecksAllowOrDenyWithReasons()
    {
        UsersStub.UsersStub_SetMuteList(me.Id, new[] { "muted" }, 1);
        UsersStub.UsersStub_SetAvoidList(me.Id, new[] { "blocked" }, 1);
        PermissionCheckResult single = null;
        // "muted" is on Me's mute list, so voice is denied, with exactly one reason.
        PrivacyService.CheckPermissionWithTargetUserAsync(me.Id, "CommunicateUsingVoice", "muted", op => single = op.Result);
        Assert.Equal("CommunicateUsingVoice", single.PermissionRequested);
        Assert.False(single.IsAllowed);
        Assert.Equal("MuteListRestrictsTarget", Assert.Single(single.DenyReasons).Reason);

        MultiplePermissionsCheckResultList results = null;
        // Results come one per target, in the order given, and each holds one item per permission,
        // also in order.
        PrivacyService.CheckMultiplePermissionsWithMultipleTargetUsersAsync(me.Id, new[] { "CommunicateUsingText", "PlayMultiplayer" },
            new[] { "muted", "blocked", "friend" }, op => results = op.Result);
        Assert.Equal(new[] { "muted", "blocked", "friend" }, results.Select(r => r.XboxUserId));
        var answers = results.Select(r => string.Join(",", r.Items.Select(i => i.PermissionRequested + "=" + (i.IsAllowed ? "yes" : string.Join("+", i.DenyReasons.Select(d => d.Reason))))));
        // A muted target is denied text but allowed multiplayer. A blocked target is denied both.
        // An unlisted target is allowed both.
        Assert.Equal(new[] {
            "CommunicateUsingText=MuteListRestrictsTarget,PlayMultiplayer=yes",
            "CommunicateUsingText=BlockListRestrictsTarget,PlayMultiplayer=BlockListRestrictsTarget",
            "CommunicateUsingText=yes,PlayMultiplayer=yes" }, answers);
        // A deny reason without a restricted setting reads as an empty string.
        Assert.Equal("", results[1].Items[0].DenyReasons[0].RestrictedSetting);
    }

    [Fact]
    public void ReputationHistoryComesBackWhole_OrWithinTheTimeSpan()
    {
        var old = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Utc);
        // Dates are passed as FILETIME from UTC, so they convert back to the same DateTime.
        UsersStub.UsersStub_AddReputation(me.Id, 10, 20, 30, 40, (ulong)old.ToFileTimeUtc());
        UsersStub.UsersStub_AddReputation(me.Id, 11, 21, 31, 41, (ulong)DateTime.UtcNow.AddHours(-1).ToFileTimeUtc());
        ReputationList history = null;
        ReputationService.GetReputationHistoryAsync(me.Id, op => history = op.Result);
        // The history without a span returns every entry, the older one included.
        Assert.Equal(2u, history.Length);
        Reputation first = history[0];
        Assert.Equal((10u, 20u, 30u, 40u), (first.OverallReputation, first.FairplayReputation, first.CommunicationsReputation, first.UserGeneratedContentReputation));
        Assert.Equal(old, first.DateCreated);
        Assert.Equal(me.UID, first.XboxUserId);

        // The span is passed in ticks. One day keeps the entry from an hour ago and drops the
        // older one.
        ReputationService.GetReputationHistoryAsyncEx(me.Id, (ulong)TimeSpan.FromDays(1).Ticks, op => history = op.Result);
        Assert.Equal(11u, Assert.Single(history).OverallReputation);
    }

    [Fact]
    public void FeedbackSucceedsForAKnownTargetAndArrivesWhole()
    {
        // The count is read first because other tests may already have submitted feedback. The
        // indexes below are relative to it.
        uint before = UsersStub.UsersStub_GetFeedbackCount();
        var ops = new List<ActionAsyncOp>();
        ReputationService.SubmitReputationFeedbackAsync(me.Id, friend.UID, ReputationFeedbackType.FairPlayCheater, "match-9", "aimbot", "clip-1", ops.Add);
        ReputationService.SubmitReputationFeedbackAsync(me.Id, "nobody", ReputationFeedbackType.FairPlayQuitter, "match-9", "left", "", ops.Add);

        Assert.True(ops[0].Succeeded);
        // An unknown target still completes the operation, marked as failed.
        Assert.True(ops[1].IsComplete);
        Assert.False(ops[1].Succeeded);
        Assert.Equal(before + 2, UsersStub.UsersStub_GetFeedbackCount());
        // The stored record is split on tabs, and the feedback type arrives as its number: 1 for
        // FairPlayCheater and 3 for FairPlayQuitter.
        Assert.Equal(new[] { friend.UID, "1", "match-9", "aimbot", "clip-1" }, UsersStub.GetFeedback(before));
        Assert.Equal(new[] { "nobody", "3", "match-9", "left", "" }, UsersStub.GetFeedback(before + 1));
    }

    [Fact]
    public void FailedAndUnstartedRequestsReadAsCompleteAndFailed()
    {
        // An unknown id fails the request: the callback runs with no object
        GetObjectAsyncOp<XboxUserProfile> failed = null;
        ProfileService.GetUserProfileAsync(me.Id, "unknown", op => failed = op);
        Assert.True(failed.IsComplete);
        Assert.False(failed.Succeeded);
        Assert.Null(failed.Result);
        // One unknown XUID among known ones fails the whole request.
        Assert.False(ProfileService.GetUserProfilesAsync(me.Id, new[] { friend.UID, "unknown" }, null).Succeeded);

        // A requesting user who is not signed in: the start call returns false and nothing calls back
        bool called = false;
        // dynamic lets the different operation types be checked together for IsComplete and
        // Succeeded.
        var ops = new List<dynamic> {
            ProfileService.GetUserProfileAsync(9999, friend.UID, op => called = true),
            PrivacyService.GetMuteListAsync(9999, op => called = true),
            PrivacyService.CheckPermissionWithTargetUserAsync(9999, "PlayMultiplayer", friend.UID, op => called = true),
            ReputationService.GetReputationHistoryAsync(9999, op => called = true),
            ReputationService.SubmitReputationFeedbackAsync(9999, friend.UID, ReputationFeedbackType.FairPlayKicked, "", "", "", op => called = true) };
        Assert.False(called);
        Assert.All(ops, op => { Assert.True(op.IsComplete); Assert.False(op.Succeeded); });
    }

    [Fact]
    public void AThrowingCallbackIsLogged()
    {
        // The exception stays inside the callback and is logged rather than thrown out of the
        // start call.
        ProfileService.GetUserProfileAsync(me.Id, friend.UID, op => { throw new InvalidOperationException("profile callback"); });
        Assert.StartsWith("System.InvalidOperationException: profile callback", UsersStub.GetLastLog());
        // Feedback callbacks are guarded in the same way.
        ReputationService.SubmitReputationFeedbackAsync(me.Id, friend.UID, ReputationFeedbackType.FairPlayKicked, "s", "r", "e", op => { throw new InvalidOperationException("feedback callback"); });
        Assert.StartsWith("System.InvalidOperationException: feedback callback", UsersStub.GetLastLog());
    }

    [Fact]
    public void ListsAndElementsAreFreedOnceInEitherOrder()
    {
        // This is the native live object count before the requests. Each block below must bring it
        // back to this number.
        int live = UsersStub.UsersStub_LiveObjects();
        XboxUserProfileList profiles = null;
        ProfileService.GetUserProfilesAsync(me.Id, new[] { friend.UID, me.UID }, op => profiles = op.Result);
        var elements = profiles.ToList();
        // Indexing returns the same element object that enumeration gave.
        Assert.Same(elements[0], profiles[0]);
        // Disposing the list twice is allowed, and its elements stay usable afterwards.
        profiles.Dispose();
        profiles.Dispose();
        // A new wrapper over an element's native pointer still reads the gamertag after the list
        // is disposed.
        Assert.Equal("Friend", new XboxUserProfile(elements[0].GetNativePtr()).Gamertag);
        elements.ForEach(p => p.Dispose());
        // Disposing the list first and the elements after it brings the count back to where it
        // started.
        Assert.Equal(live, UsersStub.UsersStub_LiveObjects());

        MultiplePermissionsCheckResultList results = null;
        PrivacyService.CheckMultiplePermissionsWithMultipleTargetUsersAsync(me.Id, new[] { "PlayMultiplayer" }, new[] { friend.UID }, op => results = op.Result);
        MultiplePermissionsCheckResult result = results[0];
        PermissionCheckResult item = result.Items[0];
        // This time disposal runs from the innermost element outward, the reverse of the first
        // block.
        item.Dispose();
        result.Items.Dispose();
        result.Dispose();
        results.Dispose();
        Assert.Equal(live, UsersStub.UsersStub_LiveObjects());
    }
}
