/*
 * Stand-in for the native "Users" plug-in, which can't be had here. It exports every function that
 * the managed Users library binds with [DllImport("Users")] and does the plug-in's part plainly:
 * a table of accounts, the signed-in users in sign-in order, and their events, all raised on the
 * caller's thread. The UsersStub_ exports play the person at the console for the example and the
 * tests. Strings cross as UTF-16; a bool return is a 32-bit int.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <uchar.h>

#define S_OK 0u
#define E_INVALIDARG 0x80070057u
#define E_NOT_FOUND 0x80070490u
#define STR_MAX 64
#define MAX_ACCOUNTS 64
#define MAX_CONTROLLERS 64
#define ANY_CONTROLLER UINT64_MAX

typedef void (*UserChangeCallback)(int32_t id, int32_t wasAdded);
typedef void (*UserCallback)(int32_t id);
typedef void (*SignOutStartedCallback)(int32_t id, void *deferral);
typedef void (*ObjectResultCallback)(uint32_t result, void *lresult, void *userData);
typedef void (*ActionCallback)(uint32_t result, void *userData);
typedef void (*PairingCallback)(const char16_t *controllerType, uint64_t controllerId, int32_t previousUserId, int32_t userId);
typedef void (*AppUserCallback)(void);
typedef void (*SignInCompleteCallback)(int32_t resultType, int32_t userId);
typedef void (*PictureCallback)(uint32_t hresult, void *texture, int32_t userId);

/* ---- UTF-16 strings ---- */

static size_t u16len(const char16_t *s)
{
	size_t n = 0;
	while (s && s[n])
		n++;
	return n;
}

static void u16copy(char16_t *to, const char16_t *from)
{
	size_t n = u16len(from);
	if (n >= STR_MAX)
		n = STR_MAX - 1;
	if (n)
		memcpy(to, from, n * sizeof(char16_t));
	to[n] = 0;
}

static int u16eq(const char16_t *a, const char16_t *b)
{
	size_t n = u16len(a);
	return a && b && n == u16len(b) && memcmp(a, b, n * sizeof(char16_t)) == 0;
}

static int u16prefix(const char16_t *s, const char16_t *prefix)
{
	size_t n = u16len(prefix);
	return u16len(s) >= n && memcmp(s, prefix, n * sizeof(char16_t)) == 0;
}

/* ---- Result objects: reference counted, each child held once by its parent ---- */

typedef struct Obj
{
	int refs;
	char16_t str[2][STR_MAX];
	uint32_t num[4];
	uint64_t date;
	int32_t flag;
	uint32_t count;
	struct Obj **items;
} Obj;

static int liveObjects;

static Obj *obj_new(const char16_t *s0, const char16_t *s1)
{
	Obj *o = calloc(1, sizeof(Obj));
	o->refs = 1;
	u16copy(o->str[0], s0);
	u16copy(o->str[1], s1);
	liveObjects++;
	return o;
}

static Obj *obj_ref(Obj *o)
{
	o->refs++;
	return o;
}

static void obj_release(Obj *o)
{
	if (!o || --o->refs > 0)
		return;
	for (uint32_t i = 0; i < o->count; i++)
		obj_release(o->items[i]);
	free(o->items);
	free(o);
	liveObjects--;
}

/* Takes over the caller's reference to child. */
static void obj_add(Obj *parent, Obj *child)
{
	parent->items = realloc(parent->items, (parent->count + 1) * sizeof(Obj *));
	parent->items[parent->count++] = child;
}

static uint32_t obj_length(Obj *o) { return o ? o->count : 0; }

/* The caller owns a reference to the element it gets, released by the element's Dispose. */
static Obj *obj_at(Obj *o, uint32_t idx) { return o && idx < o->count ? obj_ref(o->items[idx]) : NULL; }

static const char16_t *obj_str_at(Obj *o, uint32_t idx) { return o && idx < o->count ? o->items[idx]->str[0] : NULL; }

/* A list of strings, each item holding one in str[0]. */
static Obj *str_list(const char16_t **strs, uint32_t count)
{
	Obj *list = obj_new(NULL, NULL);
	for (uint32_t i = 0; i < count; i++)
		obj_add(list, obj_new(strs[i], NULL));
	return list;
}

static int str_list_has(Obj *list, const char16_t *s)
{
	for (uint32_t i = 0; i < obj_length(list); i++)
		if (u16eq(list->items[i]->str[0], s))
			return 1;
	return 0;
}

/* ---- Accounts, sign-ins and controllers ---- */

typedef struct Account
{
	char16_t xuid[STR_MAX];
	char16_t gamertag[STR_MAX];
	int32_t ageGroup;
	int32_t guest;
	int32_t known; /* signed in now or before */
	int32_t traceLevel;
	uint64_t trackingId;
	Obj *mute, *avoid, *history;
} Account;

typedef struct Deferral
{
	int32_t id;
	int owned, completed, handlerDone;
} Deferral;

static Account accounts[MAX_ACCOUNTS]; /* an account's id is its position plus one */
static int numAccounts;
static int32_t signedIn[MAX_ACCOUNTS]; /* ids in sign-in order; a user's index is its position */
static int numSignedIn;
static struct { uint64_t id; int32_t user; } controllers[MAX_CONTROLLERS];
static int numControllers;
static int32_t pickerAccount = -1;
static int32_t appCurrentUser = -1;
static char16_t lastLog[1024];
static char16_t **feedback;
static uint32_t numFeedback;

static UserChangeCallback usersChanged;
static UserCallback userSignedIn, userSignedOut, displayInfoChanged;
static SignOutStartedCallback signOutStarted;
static ObjectResultCallback audioDeviceAdded, audioDeviceChanged, audioDeviceRemoved;
static PairingCallback controllerPairingChanged;
static AppUserCallback appCurrentUserChanged;

static Account *account(int32_t id) { return id >= 1 && id <= numAccounts ? &accounts[id - 1] : NULL; }

static int32_t index_of(int32_t id)
{
	for (int i = 0; i < numSignedIn; i++)
		if (signedIn[i] == id)
			return i;
	return -1;
}

static Account *signed_in_account(int32_t id) { return index_of(id) >= 0 ? account(id) : NULL; }

static Account *known_by_xuid(const char16_t *xuid)
{
	for (int i = 0; i < numAccounts; i++)
		if (accounts[i].known && u16eq(accounts[i].xuid, xuid))
			return &accounts[i];
	return NULL;
}

static int32_t user_at(int32_t idx) { return idx >= 0 && idx < numSignedIn ? signedIn[idx] : -1; }

static int controller_index(uint64_t id)
{
	for (int i = 0; i < numControllers; i++)
		if (controllers[i].id == id)
			return i;
	return -1;
}

/* ---- Logging ---- */

static void log_line(const char *kind, const char16_t *message)
{
	size_t n = u16len(message);
	if (n >= sizeof(lastLog) / sizeof(lastLog[0]))
		n = sizeof(lastLog) / sizeof(lastLog[0]) - 1;
	memcpy(lastLog, message, n * sizeof(char16_t));
	lastLog[n] = 0;

	fprintf(stderr, "Users %s: ", kind);
	for (size_t i = 0; i < u16len(message); i++)
	{
		uint32_t c = message[i];
		if (c >= 0xD800 && c < 0xDC00 && message[i + 1] >= 0xDC00 && message[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (message[++i] - 0xDC00);
		if (c < 0x80)
			fputc((int)c, stderr);
		else if (c < 0x800)
			fprintf(stderr, "%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
		else if (c < 0x10000)
			fprintf(stderr, "%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
		else
			fprintf(stderr, "%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
	}
	fputc('\n', stderr);
}

void LogCallbackException(const char16_t *message) { log_line("callback exception", message); }
void LogError(const char16_t *message) { log_line("error", message); }

/* ---- UsersPlugin ---- */

void InitializePlugin(int32_t flags) { (void)flags; }

#define CALLBACK_PAIR(Name, Type, slot) \
	void Register##Name##Callback(Type callback) { slot = callback; } \
	void Remove##Name##Callback(Type callback) { if (slot == callback) slot = NULL; }

CALLBACK_PAIR(UsersChanged, UserChangeCallback, usersChanged)
CALLBACK_PAIR(UserSignedIn, UserCallback, userSignedIn)
CALLBACK_PAIR(UserSignedOut, UserCallback, userSignedOut)
CALLBACK_PAIR(UserDisplayInfoChanged, UserCallback, displayInfoChanged)
CALLBACK_PAIR(UserSignOutStarted, SignOutStartedCallback, signOutStarted)
CALLBACK_PAIR(AudioDeviceAdded, ObjectResultCallback, audioDeviceAdded)
CALLBACK_PAIR(AudioDeviceChanged, ObjectResultCallback, audioDeviceChanged)
CALLBACK_PAIR(AudioDeviceRemoved, ObjectResultCallback, audioDeviceRemoved)
CALLBACK_PAIR(ControllerPairingChangedNative, PairingCallback, controllerPairingChanged)
CALLBACK_PAIR(AppCurrentUserChanged, AppUserCallback, appCurrentUserChanged)

int32_t GetNumUsers(void) { return numSignedIn; }
int32_t IsSignedIn(void) { return numSignedIn > 0; }
int32_t FindUserIndexById(int32_t id) { return index_of(id); }

int32_t FindUserIndexByTrackingId(uint64_t trackingId)
{
	for (int i = 0; i < numSignedIn; i++)
		if (account(signedIn[i])->trackingId == trackingId)
			return i;
	return -1;
}

typedef struct CommonProfile
{
	int32_t id;
	int32_t flags; /* 1 signed in, 2 guest */
	char16_t xboxUserId[STR_MAX];
	char16_t gamertag[STR_MAX];
} CommonProfile;

int32_t GetCommonProfile(int32_t idx, CommonProfile *profile)
{
	int32_t id = user_at(idx);
	memset(profile, 0, sizeof(*profile));
	if (id < 0)
		return 0;
	profile->id = id;
	profile->flags = 1 | (account(id)->guest ? 2 : 0);
	u16copy(profile->xboxUserId, account(id)->xuid);
	u16copy(profile->gamertag, account(id)->gamertag);
	return 1;
}

int32_t GetPlatformProfile(int32_t idx, int32_t *ageGroup)
{
	int32_t id = user_at(idx);
	*ageGroup = id < 0 ? 0 : account(id)->ageGroup;
	return id >= 0;
}

int32_t GetPairedControllerIds(int32_t idx, uint64_t *ids, int32_t maxControllers, int32_t *count)
{
	int32_t id = user_at(idx);
	*count = 0;
	if (id < 0)
		return 0;
	for (int i = 0; i < numControllers && *count < maxControllers; i++)
		if (controllers[i].user == id)
			ids[(*count)++] = controllers[i].id;
	return 1;
}

static void sign_in(int32_t id)
{
	if (index_of(id) >= 0)
		return;
	account(id)->known = 1;
	signedIn[numSignedIn++] = id;
	if (usersChanged)
		usersChanged(id, 1);
	if (userSignedIn)
		userSignedIn(id);
}

/* Refused for a controller the plug-in does not know; otherwise the picker chooses the account
   that UsersStub_SetPickerAccount set, or is canceled when none is set. */
int32_t RequestSignIn(int32_t options, uint64_t controllerId, SignInCompleteCallback callback)
{
	(void)options;
	if (controllerId != ANY_CONTROLLER && controller_index(controllerId) < 0)
		return 0;
	int32_t id = pickerAccount;
	pickerAccount = -1;
	if (id < 0)
	{
		callback(2 /* Canceled */, -1);
		return 1;
	}
	sign_in(id);
	callback(1 /* Completed */, id);
	return 1;
}

static int32_t picture_async(int32_t idx, void *texture, PictureCallback callback)
{
	int32_t id = user_at(idx);
	if (texture == NULL)
		return 0;
	callback(id < 0 ? E_INVALIDARG : S_OK, texture, id);
	return 1;
}

int32_t GetGamerPictureAsync(int32_t idx, int32_t size, void *texture, PictureCallback callback)
{
	(void)size;
	return picture_async(idx, texture, callback);
}

int32_t GetApplicationPictureAsync(int32_t idx, int32_t size, void *texture, PictureCallback callback)
{
	(void)size;
	return picture_async(idx, texture, callback);
}

void SetTraceLevelForUsersLiveContext(int32_t id, int32_t level)
{
	if (account(id))
		account(id)->traceLevel = level;
}

int32_t GetAppCurrentUserId(void) { return appCurrentUser; }

static void finish_sign_out(Deferral *deferral)
{
	int32_t id = deferral->id;
	int idx = index_of(id);
	free(deferral);
	if (idx < 0)
		return;
	memmove(&signedIn[idx], &signedIn[idx + 1], (numSignedIn - idx - 1) * sizeof(int32_t));
	numSignedIn--;
	if (userSignedOut)
		userSignedOut(id);
	if (usersChanged)
		usersChanged(id, 0);
}

void SignOutDeferral_OwnDeferral(Deferral *deferral) { deferral->owned = 1; }

void SignOutDeferral_CompleteDeferral(Deferral *deferral)
{
	deferral->completed = 1;
	if (deferral->handlerDone)
		finish_sign_out(deferral);
}

typedef struct AudioDeviceEvent
{
	int32_t userId;
	char16_t deviceId[STR_MAX];
	int32_t type, category, sharing;
} AudioDeviceEvent;

int32_t AudioDeviceEvent_UserId(AudioDeviceEvent *e) { return e->userId; }
const char16_t *AudioDeviceEvent_DeviceId(AudioDeviceEvent *e) { return e->deviceId; }
int32_t AudioDeviceEvent_DeviceType(AudioDeviceEvent *e) { return e->type; }
int32_t AudioDeviceEvent_DeviceCategory(AudioDeviceEvent *e) { return e->category; }
int32_t AudioDeviceEvent_DeviceSharing(AudioDeviceEvent *e) { return e->sharing; }

/* ---- Result objects' readers ---- */

#define LIST_EXPORTS(Name) \
	uint32_t Name##_Length(Obj *self) { return obj_length(self); } \
	void Name##_Dispose(Obj *self) { obj_release(self); }

LIST_EXPORTS(XboxUserProfileList)
LIST_EXPORTS(ReputationList)
LIST_EXPORTS(MultiplePermissionsCheckResultList)
LIST_EXPORTS(AvoidList)
LIST_EXPORTS(MuteList)
Obj *XboxUserProfileList_GetAt(Obj *self, uint32_t idx) { return obj_at(self, idx); }
Obj *ReputationList_GetAt(Obj *self, uint32_t idx) { return obj_at(self, idx); }
Obj *MultiplePermissionsCheckResultList_GetAt(Obj *self, uint32_t idx) { return obj_at(self, idx); }
const char16_t *AvoidList_GetAt(Obj *self, uint32_t idx) { return obj_str_at(self, idx); }
const char16_t *MuteList_GetAt(Obj *self, uint32_t idx) { return obj_str_at(self, idx); }

const char16_t *XboxUserProfile_XboxUserId(Obj *self) { return self->str[0]; }
const char16_t *XboxUserProfile_Gamertag(Obj *self) { return self->str[1]; }
void XboxUserProfile_Dispose(Obj *self) { obj_release(self); }

const char16_t *MultiplePermissionsCheckResult_XboxUserId(Obj *self) { return self->str[0]; }
uint32_t MultiplePermissionsCheckResult_Items_Length(Obj *self) { return obj_length(self); }
Obj *MultiplePermissionsCheckResult_Items_GetAt(Obj *self, uint32_t idx) { return obj_at(self, idx); }
void MultiplePermissionsCheckResult_Dispose(Obj *self) { obj_release(self); }

const char16_t *PermissionCheckResult_PermissionRequested(Obj *self) { return self->str[0]; }
int32_t PermissionCheckResult_IsAllowed(Obj *self) { return self->flag; }
uint32_t PermissionCheckResult_DenyReasons_Length(Obj *self) { return obj_length(self); }
Obj *PermissionCheckResult_DenyReasons_GetAt(Obj *self, uint32_t idx) { return obj_at(self, idx); }
void PermissionCheckResult_Dispose(Obj *self) { obj_release(self); }

const char16_t *PermissionDenyReason_Reason(Obj *self) { return self->str[0]; }
const char16_t *PermissionDenyReason_RestrictedSetting(Obj *self) { return self->str[1]; }
void PermissionDenyReason_Dispose(Obj *self) { obj_release(self); }

uint32_t Reputation_OverallReputation(Obj *self) { return self->num[0]; }
uint32_t Reputation_FairplayReputation(Obj *self) { return self->num[1]; }
uint32_t Reputation_CommunicationsReputation(Obj *self) { return self->num[2]; }
uint32_t Reputation_UserGeneratedContentReputation(Obj *self) { return self->num[3]; }
uint64_t Reputation_DateCreated(Obj *self) { return self->date; }
const char16_t *Reputation_XboxUserId(Obj *self) { return self->str[0]; }
void Reputation_Dispose(Obj *self) { obj_release(self); }

/* ---- Services: each request calls back before its start call returns ---- */

static void complete(ObjectResultCallback callback, void *userData, Obj *result)
{
	callback(result ? S_OK : E_NOT_FOUND, result, userData);
}

static Obj *profile(const char16_t *xuid)
{
	Account *a = known_by_xuid(xuid);
	return a ? obj_new(a->xuid, a->gamertag) : NULL;
}

int32_t ProfileService_GetUserProfileAsync(int32_t requestingUserId, const char16_t *xuid, ObjectResultCallback callback, void *userData)
{
	if (!signed_in_account(requestingUserId))
		return 0;
	complete(callback, userData, profile(xuid));
	return 1;
}

int32_t ProfileService_GetUserProfilesAsync(int32_t requestingUserId, const char16_t **xuids, uint32_t count, ObjectResultCallback callback, void *userData)
{
	if (!signed_in_account(requestingUserId))
		return 0;
	Obj *list = obj_new(NULL, NULL);
	for (uint32_t i = 0; i < count && list; i++)
	{
		Obj *p = profile(xuids[i]);
		if (!p)
		{
			obj_release(list);
			list = NULL;
		}
		else
			obj_add(list, p);
	}
	complete(callback, userData, list);
	return 1;
}

static int32_t list_async(int32_t userId, int avoid, ObjectResultCallback callback, void *userData)
{
	Account *a = signed_in_account(userId);
	if (!a)
		return 0;
	Obj *list = avoid ? a->avoid : a->mute;
	complete(callback, userData, list ? obj_ref(list) : obj_new(NULL, NULL));
	return 1;
}

int32_t PrivacyService_GetMuteListAsync(int32_t userId, ObjectResultCallback callback, void *userData)
{
	return list_async(userId, 0, callback, userData);
}

int32_t PrivacyService_GetAvoidListAsync(int32_t userId, ObjectResultCallback callback, void *userData)
{
	return list_async(userId, 1, callback, userData);
}

/* Denied when the target is on the avoid list, or on the mute list for a Communicate... permission. */
static Obj *check_permission(Account *a, const char16_t *permissionId, const char16_t *target)
{
	Obj *result = obj_new(permissionId, NULL);
	if (str_list_has(a->avoid, target))
		obj_add(result, obj_new(u"BlockListRestrictsTarget", u""));
	if (u16prefix(permissionId, u"Communicate") && str_list_has(a->mute, target))
		obj_add(result, obj_new(u"MuteListRestrictsTarget", u""));
	result->flag = result->count == 0;
	return result;
}

int32_t PrivacyService_CheckPermissionWithTargetUserAsync(int32_t userId, const char16_t *permissionId, const char16_t *target, ObjectResultCallback callback, void *userData)
{
	Account *a = signed_in_account(userId);
	if (!a)
		return 0;
	complete(callback, userData, check_permission(a, permissionId, target));
	return 1;
}

int32_t PrivacyService_CheckMultiplePermissionsWithMultipleTargetUsersAsync(int32_t userId, const char16_t **permissionIds, uint32_t numPermissionIds, const char16_t **targets, uint32_t numTargets, ObjectResultCallback callback, void *userData)
{
	Account *a = signed_in_account(userId);
	if (!a)
		return 0;
	Obj *list = obj_new(NULL, NULL);
	for (uint32_t t = 0; t < numTargets; t++)
	{
		Obj *forTarget = obj_new(targets[t], NULL);
		for (uint32_t p = 0; p < numPermissionIds; p++)
			obj_add(forTarget, check_permission(a, permissionIds[p], targets[t]));
		obj_add(list, forTarget);
	}
	complete(callback, userData, list);
	return 1;
}

static uint64_t filetime_now(void)
{
	struct timespec ts;
	timespec_get(&ts, TIME_UTC);
	return ((uint64_t)ts.tv_sec + 11644473600ull) * 10000000ull + (uint64_t)ts.tv_nsec / 100;
}

/* Snapshots created at or after since, as a new list sharing them. */
static int32_t history_async(int32_t requestingUserId, uint64_t since, ObjectResultCallback callback, void *userData)
{
	Account *a = signed_in_account(requestingUserId);
	if (!a)
		return 0;
	Obj *list = obj_new(NULL, NULL);
	for (uint32_t i = 0; i < obj_length(a->history); i++)
		if (a->history->items[i]->date >= since)
			obj_add(list, obj_ref(a->history->items[i]));
	complete(callback, userData, list);
	return 1;
}

int32_t ReputationService_GetReputationHistoryAsync(int32_t requestingUserId, ObjectResultCallback callback, void *userData)
{
	return history_async(requestingUserId, 0, callback, userData);
}

int32_t ReputationService_GetReputationHistoryAsyncEx(int32_t requestingUserId, uint64_t timeSpan, ObjectResultCallback callback, void *userData)
{
	uint64_t now = filetime_now();
	return history_async(requestingUserId, timeSpan < now ? now - timeSpan : 0, callback, userData);
}

/* Kept as "target<TAB>type<TAB>session<TAB>reason<TAB>evidence"; succeeds for a known target. */
int32_t ReputationService_SubmitReputationFeedbackAsync(int32_t requestingUserId, const char16_t *xuid, int32_t type, const char16_t *sessionName, const char16_t *reasonMessage, const char16_t *evidenceResourceId, ActionCallback callback, void *userData)
{
	if (!signed_in_account(requestingUserId))
		return 0;
	char digits[12];
	char16_t typeText[12];
	for (int i = 0, n = snprintf(digits, sizeof(digits), "%d", (int)type); i <= n; i++)
		typeText[i] = (char16_t)digits[i];
	const char16_t *parts[] = { xuid, typeText, sessionName, reasonMessage, evidenceResourceId };
	size_t len = 0;
	for (int i = 0; i < 5; i++)
		len += u16len(parts[i]) + 1;
	char16_t *text = malloc(len * sizeof(char16_t)), *at = text;
	for (int i = 0; i < 5; i++)
	{
		memcpy(at, parts[i], u16len(parts[i]) * sizeof(char16_t));
		at += u16len(parts[i]);
		*at++ = i < 4 ? u'\t' : 0;
	}
	feedback = realloc(feedback, (numFeedback + 1) * sizeof(char16_t *));
	feedback[numFeedback++] = text;
	callback(known_by_xuid(xuid) ? S_OK : E_NOT_FOUND, userData);
	return 1;
}

/* ---- The person at the console ---- */

int32_t UsersStub_AddAccount(const char16_t *xuid, const char16_t *gamertag, int32_t ageGroup, uint64_t trackingId, int32_t guest)
{
	if (numAccounts == MAX_ACCOUNTS)
		return -1;
	Account *a = &accounts[numAccounts++];
	memset(a, 0, sizeof(*a));
	u16copy(a->xuid, xuid);
	u16copy(a->gamertag, gamertag);
	a->ageGroup = ageGroup;
	a->trackingId = trackingId;
	a->guest = guest;
	return numAccounts;
}

void UsersStub_SetPickerAccount(int32_t id) { pickerAccount = account(id) ? id : -1; }

int32_t UsersStub_SignIn(int32_t id)
{
	if (!account(id))
		return 0;
	sign_in(id);
	return 1;
}

/* Finishes at once unless the SignOutStarted handler owned the deferral and has not completed it. */
int32_t UsersStub_SignOut(int32_t id)
{
	if (index_of(id) < 0)
		return 0;
	Deferral *deferral = calloc(1, sizeof(Deferral));
	deferral->id = id;
	if (signOutStarted)
		signOutStarted(id, deferral);
	deferral->handlerDone = 1;
	if (!deferral->owned || deferral->completed)
		finish_sign_out(deferral);
	return 1;
}

void UsersStub_SetGamertag(int32_t id, const char16_t *gamertag)
{
	if (!account(id))
		return;
	u16copy(account(id)->gamertag, gamertag);
	if (displayInfoChanged)
		displayInfoChanged(id);
}

/* userId -1 leaves the controller paired with nobody. */
void UsersStub_PairController(const char16_t *controllerType, uint64_t controllerId, int32_t userId)
{
	int i = controller_index(controllerId);
	if (i < 0)
	{
		if (numControllers == MAX_CONTROLLERS)
			return;
		i = numControllers++;
		controllers[i].id = controllerId;
		controllers[i].user = -1;
	}
	int32_t previous = controllers[i].user;
	controllers[i].user = userId;
	if (controllerPairingChanged)
		controllerPairingChanged(controllerType, controllerId, previous, userId);
}

void UsersStub_SetAppCurrentUser(int32_t id)
{
	appCurrentUser = id;
	if (appCurrentUserChanged)
		appCurrentUserChanged();
}

/* kind: 0 added, 1 changed, 2 removed. */
void UsersStub_RaiseAudioDeviceEvent(int32_t kind, int32_t userId, const char16_t *deviceId, int32_t type, int32_t category, int32_t sharing)
{
	AudioDeviceEvent e = { userId, { 0 }, type, category, sharing };
	u16copy(e.deviceId, deviceId);
	ObjectResultCallback callback = kind == 0 ? audioDeviceAdded : kind == 1 ? audioDeviceChanged : audioDeviceRemoved;
	if (callback)
		callback(S_OK, &e, NULL);
}

static void set_list(Obj **slot, const char16_t **xuids, uint32_t count)
{
	obj_release(*slot);
	*slot = str_list(xuids, count);
}

void UsersStub_SetMuteList(int32_t id, const char16_t **xuids, uint32_t count)
{
	if (account(id))
		set_list(&account(id)->mute, xuids, count);
}

void UsersStub_SetAvoidList(int32_t id, const char16_t **xuids, uint32_t count)
{
	if (account(id))
		set_list(&account(id)->avoid, xuids, count);
}

void UsersStub_AddReputation(int32_t id, uint32_t overall, uint32_t fairplay, uint32_t communications, uint32_t userGeneratedContent, uint64_t dateCreated)
{
	Account *a = account(id);
	if (!a)
		return;
	if (!a->history)
		a->history = obj_new(NULL, NULL);
	Obj *snapshot = obj_new(a->xuid, NULL);
	snapshot->num[0] = overall;
	snapshot->num[1] = fairplay;
	snapshot->num[2] = communications;
	snapshot->num[3] = userGeneratedContent;
	snapshot->date = dateCreated;
	obj_add(a->history, snapshot);
}

uint32_t UsersStub_GetFeedbackCount(void) { return numFeedback; }
const char16_t *UsersStub_GetFeedback(uint32_t idx) { return idx < numFeedback ? feedback[idx] : NULL; }
int32_t UsersStub_GetTraceLevel(int32_t id) { return account(id) ? account(id)->traceLevel : -1; }
const char16_t *UsersStub_GetLastLog(void) { return lastLog; }
/* Result objects not yet freed, so a caller can see that nothing leaks or is freed twice. */
int32_t UsersStub_LiveObjects(void) { return liveObjects; }
