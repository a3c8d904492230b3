/*
 * Builds a fixed catalogue of event templates and publishes it through the static Templates
 * dictionary, where each abbreviation maps to an ordered list of typed XCEField entries.
 * InitializeTemplates is the public entry point and simply runs CreateTemplatesXml. That method
 * swaps in a fresh dictionary, then fills it block by block. Each block sets templateAbbrev,
 * builds a new field list, registers the list under that key, and records a named XCETemplate that
 * points at the same list. Templates returns null until InitializeTemplates has run. Every
 * template except MediaUsage starts with a UserId string and includes a PlayerSessionId GUID.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Security;
using System.Diagnostics.Eventing;

namespace UnityEtx
{
    public class XCETemplates
    {   
        /// <summary>
        /// Shared registry filled by CreateTemplatesXml: the key is a template abbreviation such as
        /// "IGB" and the value is that template's ordered field list. It stays null until
        /// InitializeTemplates runs, and each run replaces it with a new dictionary rather than
        /// clearing the old one.
        /// </summary>
        static Dictionary<string, List<XCEField>> gTemplates;

        /// <summary>
        /// Returns the live dictionary itself, not a copy, so a caller that adds, removes or edits
        /// entries changes what every other reader sees. A reference taken before a later
        /// InitializeTemplates call keeps pointing at the replaced dictionary.
        /// </summary>
        public static Dictionary<string,List<XCEField>> Templates
        {
            get { return XCETemplates.gTemplates; }
        }

        /// <summary>
        /// Per-instance list of named template records; each record shares its fields list with the
        /// matching gTemplates entry, so both describe the same objects.
        /// </summary>
        public List<XCETemplate> templateList = new List<XCETemplate>();

        /// <summary>
        /// Plain record pairing a readable event name such as "EnemyDefeated" with its abbreviation
        /// key and field list; it holds no logic or checks, so any member may be null if set that
        /// way.
        /// </summary>
        public class XCETemplate
        {
            public string name;
            public string abbreviation;
            public List<XCEField> fields;
        }

        /// <summary>
        /// Must run before Templates is read, since the getter otherwise returns null; calling it
        /// again rebuilds the whole catalogue from scratch.
        /// </summary>
        public static void InitializeTemplates()
        {
            CreateTemplatesXml();
        }

        /// <summary>
        /// Repeats one pattern per template: set templateAbbrev, start a new list, append fields in
        /// order, register the list under the abbreviation, then record it by name in
        /// x.templateList. A new list is created for every template, so no two entries share a list
        /// even when their contents match, as with PlayerSessionStart and PlayerSessionResume. List
        /// keeps insertion order, so any consumer walking a template sees fields in exactly the
        /// sequence written here.
        /// </summary>
        private static void CreateTemplatesXml()
        {
            // Instance that collects the named XCETemplate records, needed because templateList is
            // an instance member and this method is static.
            XCETemplates x = new XCETemplates();
            // Replacing the dictionary before any Add is what lets repeated initialization
            // succeed: Dictionary.Add throws ArgumentException on an existing key, so reusing the
            // old dictionary would fail on "IGB" the second time.
            gTemplates = new Dictionary<string, List<XCEField>>();
            // Both locals are reused by every block; each block must reassign both before adding
            // fields, or the fields would land in the previous template's list.
            string templateAbbrev;
            List<XCEField> templateFields;


            // Smallest template: only the two identifiers shared by every template except
            // MediaUsage, UserId as a UnicodeString and PlayerSessionId as a GUID.
            templateAbbrev = "IGB";
            templateFields = new List<XCEField>();

            // The third constructor argument is free text; in this catalogue only the UserId
            // entries of the IG templates pass a non-empty value, and every other field passes an
            // empty string.
            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));


            // Keys must be unique within one run: a second Add with the same abbreviation throws
            // ArgumentException and ends the method, leaving gTemplates holding only the templates
            // added before it. The 22 abbreviations used here are all distinct, including the
            // close ones IGPS, IGPSS, IGPSP, IGPSPA, IGPSR and IGPSE.
            Templates.Add(templateAbbrev, templateFields);


            // The record reuses the very list just registered, so later edits through either the
            // dictionary or this record show up in both.
            x.templateList.Add(new XCETemplates.XCETemplate { name = "Base", abbreviation = templateAbbrev, fields = templateFields});


            // Base fields plus CompletionPercent as a Float, three fields in all.
            templateAbbrev = "IGGP";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("CompletionPercent", EtxFieldType.Float, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "GameProgress", abbreviation = templateAbbrev, fields = templateFields});


            // Fifteen fields. The prefix UserId, SectionId, PlayerSessionId,
            // MultiplayerCorrelationId, GameplayModeId, DifficultyLevelId recurs in most gameplay
            // templates below. Here it is followed by round, role, weapon and kill-type ids and an
            // X/Y/Z position as Floats.
            templateAbbrev = "IGED";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("SectionId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("RoundId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("PlayerRoleId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerWeaponId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("EnemyRoleId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("KillTypeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("LocationX", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("LocationY", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("LocationZ", EtxFieldType.Float, ""));
            // EnemyWeaponId comes after the location here but before it in PlayerDefeated, so the
            // two lists differ in order as well as by KillTypeId; code that reads fields by
            // position must not treat them as one layout.
            templateFields.Add(new XCEField("EnemyWeaponId", EtxFieldType.Int32, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "EnemyDefeated", abbreviation = templateAbbrev, fields = templateFields});


            // Fourteen fields: EnemyDefeated without KillTypeId, with EnemyWeaponId moved ahead of
            // LocationX.
            templateAbbrev = "IGPD";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("SectionId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("RoundId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("PlayerRoleId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerWeaponId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("EnemyRoleId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("EnemyWeaponId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("LocationX", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("LocationY", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("LocationZ", EtxFieldType.Float, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "PlayerDefeated", abbreviation = templateAbbrev, fields = templateFields});


            // ItemAcquired and ItemUsed share the prefix, ItemId and position; only this one adds
            // AcquisitionMethodId, giving 11 fields against 10.
            templateAbbrev = "IGIA";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("SectionId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("ItemId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("AcquisitionMethodId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("LocationX", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("LocationY", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("LocationZ", EtxFieldType.Float, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "ItemAcquired", abbreviation = templateAbbrev, fields = templateFields});


            // Same list as ItemAcquired minus AcquisitionMethodId.
            templateAbbrev = "IGIU";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("SectionId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("ItemId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("LocationX", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("LocationY", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("LocationZ", EtxFieldType.Float, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "ItemUsed", abbreviation = templateAbbrev, fields = templateFields});


            // SectionStart and SectionEnd form a pair: the end list is the six start fields with
            // ExitStatusId appended as a seventh. ObjectiveStart/End and PlayerSessionStart/End
            // follow the same rule.
            templateAbbrev = "IGSS";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("SectionId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "SectionStart", abbreviation = templateAbbrev, fields = templateFields});


            templateAbbrev = "IGSE";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("SectionId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("ExitStatusId", EtxFieldType.Int32, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "SectionEnd", abbreviation = templateAbbrev, fields = templateFields});


            // MediaUsage differs from every other template. It has 26 fields and no
            // PlayerSessionId. Its UserId is neither first nor described, and UserIdType (UInt32)
            // sits just before it. Ids are mostly UnicodeString, millisecond lengths and positions
            // are UInt64, and BingId is a GUID.
            templateAbbrev = "MAUMU";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("AppSessionId", EtxFieldType.UnicodeString, ""));
            // The start time is typed UnicodeString, not the FILETIME or SYSTEMTIME members of
            // EtxFieldType, so callers pass it as text.
            templateFields.Add(new XCEField("AppSessionStartDateTime", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("UserIdType", EtxFieldType.UInt32, ""));
            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("SubscriptionTierType", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("SubscriptionTier", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("MediaType", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("ProviderId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("ProviderMediaId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("ProviderMediaInstanceId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("BingId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MediaLengthMs", EtxFieldType.UInt64, ""));
            templateFields.Add(new XCEField("MediaControlAction", EtxFieldType.UInt32, ""));
            templateFields.Add(new XCEField("PlaybackSpeed", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("MediaPositionMs", EtxFieldType.UInt64, ""));
            templateFields.Add(new XCEField("PlaybackDurationMs", EtxFieldType.UInt64, ""));
            templateFields.Add(new XCEField("AcquisitionType", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("AcquisitionContext", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("AcquisitionContextType", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("AcquisitionContextId", EtxFieldType.UnicodeString, ""));
            // PlaybackIsStream and PlaybackIsTethered are typed Int32 rather than Boolean, so
            // values for them are passed as integers.
            templateFields.Add(new XCEField("PlaybackIsStream", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlaybackIsTethered", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("MarketplaceLocation", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("ContentLocale", EtxFieldType.UnicodeString, ""));
            // Typed Float, so a fractional offset such as 5.5 fits.
            templateFields.Add(new XCEField("TimeZoneOffset", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("ScreenState", EtxFieldType.UInt32, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "MediaUsage", abbreviation = templateAbbrev, fields = templateFields});


            // RoundId comes second here, right after UserId, unlike EnemyDefeated and
            // PlayerSpawned where it follows DifficultyLevelId; MatchTypeId brings this template
            // to eight fields.
            templateAbbrev = "IGMRS";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("RoundId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("SectionId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("MatchTypeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "MultiplayerRoundStart", abbreviation = templateAbbrev, fields = templateFields});


            // Ten fields: the eight of MultiplayerRoundStart in the same order, then TimeInSeconds
            // (Float) and ExitStatusId.
            templateAbbrev = "IGMRE";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("RoundId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("SectionId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("MatchTypeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("TimeInSeconds", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("ExitStatusId", EtxFieldType.Int32, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "MultiplayerRoundEnd", abbreviation = templateAbbrev, fields = templateFields});


            // Six shared fields plus ObjectiveId; ObjectiveEnd below appends ExitStatusId after
            // ObjectiveId.
            templateAbbrev = "IGOS";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("SectionId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("ObjectiveId", EtxFieldType.Int32, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "ObjectiveStart", abbreviation = templateAbbrev, fields = templateFields});


            templateAbbrev = "IGOE";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("SectionId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("ObjectiveId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("ExitStatusId", EtxFieldType.Int32, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "ObjectiveEnd", abbreviation = templateAbbrev, fields = templateFields});


            // PageAction and PageView skip the gameplay prefix: after UserId and PlayerSessionId
            // come page-related strings, and TemplateId is a UnicodeString here rather than an
            // Int32 id.
            templateAbbrev = "IGPA";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("ActionTypeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("ActionInputMethodId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("Page", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("TemplateId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("DestinationPage", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("Content", EtxFieldType.UnicodeString, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "PageAction", abbreviation = templateAbbrev, fields = templateFields});


            // Eight fields; like PageAction it ends with TemplateId and Content, but it has
            // RefererPage, PageTypeId and PageTags in place of the action fields.
            templateAbbrev = "IGPV";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("Page", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("RefererPage", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("PageTypeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PageTags", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("TemplateId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("Content", EtxFieldType.UnicodeString, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "PageView", abbreviation = templateAbbrev, fields = templateFields});


            // Five fields, no SectionId; PlayerSessionResume below registers an identical field
            // list under its own key, built as a separate list.
            templateAbbrev = "IGPSS";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "PlayerSessionStart", abbreviation = templateAbbrev, fields = templateFields});


            templateAbbrev = "IGPSE";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("ExitStatusId", EtxFieldType.Int32, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "PlayerSessionEnd", abbreviation = templateAbbrev, fields = templateFields});


            // Smallest session template, three fields: it has no GameplayModeId or
            // DifficultyLevelId, unlike Start, End and Resume.
            templateAbbrev = "IGPSPA";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "PlayerSessionPause", abbreviation = templateAbbrev, fields = templateFields});


            templateAbbrev = "IGPSR";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "PlayerSessionResume", abbreviation = templateAbbrev, fields = templateFields});


            // Eleven fields; follows EnemyDefeated's order through PlayerRoleId, then goes
            // straight to the X/Y/Z position.
            templateAbbrev = "IGPSP";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("SectionId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("RoundId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("PlayerRoleId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("LocationX", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("LocationY", EtxFieldType.Float, ""));
            templateFields.Add(new XCEField("LocationZ", EtxFieldType.Float, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "PlayerSpawned", abbreviation = templateAbbrev, fields = templateFields});


            // Six shared fields plus TimeInSeconds as a Float, the same type MultiplayerRoundEnd
            // uses for that field.
            templateAbbrev = "IGPS";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("SectionId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("MultiplayerCorrelationId", EtxFieldType.UnicodeString, ""));
            templateFields.Add(new XCEField("GameplayModeId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("DifficultyLevelId", EtxFieldType.Int32, ""));
            templateFields.Add(new XCEField("TimeInSeconds", EtxFieldType.Float, ""));


            Templates.Add(templateAbbrev, templateFields);


            x.templateList.Add(new XCETemplates.XCETemplate { name = "PuzzleSolved", abbreviation = templateAbbrev, fields = templateFields});


            // After UserId and PlayerSessionId it carries only GUID identifiers, OfferGuid and
            // ProductGuid, four fields in all.
            templateAbbrev = "IGVO";
            templateFields = new List<XCEField>();

            templateFields.Add(new XCEField("UserId", EtxFieldType.UnicodeString, "XUID of the user to whom this event belongs"));
            templateFields.Add(new XCEField("PlayerSessionId", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("OfferGuid", EtxFieldType.GUID, ""));
            templateFields.Add(new XCEField("ProductGuid", EtxFieldType.GUID, ""));


            Templates.Add(templateAbbrev, templateFields);


            // Last record; when the method returns without an exception, gTemplates holds 22
            // entries.
            x.templateList.Add(new XCETemplates.XCETemplate { name = "ViewOffer", abbreviation = templateAbbrev, fields = templateFields});
        }
    }
}
