using System;
using System.Reflection;
using Stubs;
using Users;
using Xunit;

// The Users tests share the static UsersManager and the stand-in's state, so they run one at a time
[CollectionDefinition("Users", DisableParallelization = true)]
public class UsersCollection { }

[Collection("Users")]
public abstract class UsersTestBase : IDisposable
{
    static int s_Accounts;

    protected UsersTestBase()
    {
        UsersManager.Create();
    }

    // Adds an account with a fresh Xbox user id and tracking id, and signs it in
    protected static User SignIn(string gamertag, bool guest = false)
    {
        int id = AddAccount(gamertag, guest);
        UsersStub.UsersStub_SignIn(id);
        return UsersManager.FindUserById(id);
    }

    protected static int AddAccount(string gamertag, bool guest = false)
    {
        int n = ++s_Accounts;
        return UsersStub.UsersStub_AddAccount((2533274800000000 + n).ToString(), gamertag, (int)XboxOneAgeGroup.Teen, 7000 + (ulong)n, guest);
    }

    public void Dispose()
    {
        foreach (var e in typeof(UsersManager).GetEvents())
            typeof(UsersManager).GetField(e.Name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        CommonProfile profile;
        while (UsersManager.GetCommonProfile(0, out profile))
            UsersStub.UsersStub_SignOut(profile.Id);
        UsersStub.UsersStub_SetPickerAccount(-1);
        UsersManager.Destroy();
    }
}
