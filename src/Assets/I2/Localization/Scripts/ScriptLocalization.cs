/*
 * Lets code read translated text through C# properties, each bound to one fixed localization term
 * key. Every property getter passes its hard-coded key to Get. Get forwards that key, together
 * with its two right-to-left arguments, to LocalizationManager.GetTermTranslation and returns the
 * result as it is. Most keys take the form "Category/term", and each nested static class gathers
 * the terms of one category; a few keys with no category are properties directly on
 * ScriptLocalization. Nothing is stored or cached here, so each read is a fresh lookup and there
 * is no required order of calls.
 */
using UnityEngine;

namespace I2.Loc
{
/// <summary>
/// Being static, this class has no instances and no state; callers write
/// ScriptLocalization.Get(...) or ScriptLocalization.Category.term. To add a term, add one getter
/// whose string literal matches the stored term key character for character. The compiler cannot
/// check that literal against the term data, so a mistyped key still builds and only shows up at
/// run time, in whatever GetTermTranslation returns for it.
/// </summary>
public static class ScriptLocalization
{
    /// <summary>
    /// All lookups in this class go through this method. FixForRTL and maxLineLengthForRTL are
    /// passed on unchanged. Every property below calls Get with the term alone, so they always send
    /// the defaults false and 0; text that needs other right-to-left settings must be fetched by
    /// calling Get directly with those arguments. Term is not checked for null or empty here, so
    /// such input gets whatever handling GetTermTranslation gives it.
    /// </summary>
    static public string Get(string Term, bool FixForRTL = false, int maxLineLengthForRTL = 0)
    {
        // The manager's result is returned directly, with no fallback text, trimming or caching in
        // this method, so each call reflects the state of LocalizationManager at the moment it is
        // made.
        return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL);
    }

    /// <summary>
    /// Terms filed under the "Apartments/" category. The numeric suffix is part of the key, so code
    /// that picks an apartment by index must choose the matching property itself, or build the same
    /// two-digit string and pass it to Get.
    /// </summary>
    public static class Apartments
    {
        static public string gui_a_apartment01
        {
            // The shared pattern, traced: reading ScriptLocalization.Apartments.gui_a_apartment01
            // calls Get("Apartments/gui_a_apartment01"). The defaults fill in the other two
            // arguments, so the call becomes GetTermTranslation("Apartments/gui_a_apartment01",
            // false, 0).
            get { return ScriptLocalization.Get("Apartments/gui_a_apartment01"); }
        }

        /// <summary>
        /// A separate term from gui_a_apartment01; only the last digit of the key differs, and the
        /// two lookups are independent.
        /// </summary>
        static public string gui_a_apartment02
        {
            get { return ScriptLocalization.Get("Apartments/gui_a_apartment02"); }
        }
    };

    /// <summary>
    /// Terms filed under "Events/". They fall into numbered families (event_local_ny_,
    /// event_normal_, event_special_ny_ and event_static_ny_) plus the single event_runway. Numbers
    /// are zero-padded to two digits in both property names and keys. A caller that builds a key
    /// from an index must pad it the same way: index 7 gives "Events/event_normal_07", not
    /// "Events/event_normal_7".
    /// </summary>
    public static class Events
    {
        /// <summary>
        /// Start of the event_local_ny_ run, which goes from 01 to 10. Each getter in the run
        /// differs from its neighbours only in the numeric suffix of its key.
        /// </summary>
        static public string event_local_ny_01
        {
            get { return ScriptLocalization.Get("Events/event_local_ny_01"); }
        }

        static public string event_local_ny_02
        {
            get { return ScriptLocalization.Get("Events/event_local_ny_02"); }
        }

        static public string event_local_ny_03
        {
            get { return ScriptLocalization.Get("Events/event_local_ny_03"); }
        }

        static public string event_local_ny_04
        {
            get { return ScriptLocalization.Get("Events/event_local_ny_04"); }
        }

        static public string event_local_ny_05
        {
            get { return ScriptLocalization.Get("Events/event_local_ny_05"); }
        }

        static public string event_local_ny_06
        {
            get { return ScriptLocalization.Get("Events/event_local_ny_06"); }
        }

        static public string event_local_ny_07
        {
            get { return ScriptLocalization.Get("Events/event_local_ny_07"); }
        }

        static public string event_local_ny_08
        {
            get { return ScriptLocalization.Get("Events/event_local_ny_08"); }
        }

        static public string event_local_ny_09
        {
            get { return ScriptLocalization.Get("Events/event_local_ny_09"); }
        }

        /// <summary>
        /// event_local_ny_10 is the last of its family. Its key has two real digits rather than a
        /// padded one, which matches the padding the run already uses.
        /// </summary>
        static public string event_local_ny_10
        {
            get { return ScriptLocalization.Get("Events/event_local_ny_10"); }
        }

        /// <summary>
        /// Start of the event_normal_ run, 01 to 20. Only the padded number varies between getters;
        /// for example event_normal_15 reads the key "Events/event_normal_15".
        /// </summary>
        static public string event_normal_01
        {
            get { return ScriptLocalization.Get("Events/event_normal_01"); }
        }

        static public string event_normal_02
        {
            get { return ScriptLocalization.Get("Events/event_normal_02"); }
        }

        static public string event_normal_03
        {
            get { return ScriptLocalization.Get("Events/event_normal_03"); }
        }

        static public string event_normal_04
        {
            get { return ScriptLocalization.Get("Events/event_normal_04"); }
        }

        static public string event_normal_05
        {
            get { return ScriptLocalization.Get("Events/event_normal_05"); }
        }

        static public string event_normal_06
        {
            get { return ScriptLocalization.Get("Events/event_normal_06"); }
        }

        static public string event_normal_07
        {
            get { return ScriptLocalization.Get("Events/event_normal_07"); }
        }

        static public string event_normal_08
        {
            get { return ScriptLocalization.Get("Events/event_normal_08"); }
        }

        static public string event_normal_09
        {
            get { return ScriptLocalization.Get("Events/event_normal_09"); }
        }

        /// <summary>
        /// From here the event_normal_ numbers have two significant digits. The key format does not
        /// change, so a caller formatting indexes as two digits reaches every entry from 01 to 20
        /// the same way.
        /// </summary>
        static public string event_normal_10
        {
            get { return ScriptLocalization.Get("Events/event_normal_10"); }
        }

        static public string event_normal_11
        {
            get { return ScriptLocalization.Get("Events/event_normal_11"); }
        }

        static public string event_normal_12
        {
            get { return ScriptLocalization.Get("Events/event_normal_12"); }
        }

        static public string event_normal_13
        {
            get { return ScriptLocalization.Get("Events/event_normal_13"); }
        }

        static public string event_normal_14
        {
            get { return ScriptLocalization.Get("Events/event_normal_14"); }
        }

        static public string event_normal_15
        {
            get { return ScriptLocalization.Get("Events/event_normal_15"); }
        }

        static public string event_normal_16
        {
            get { return ScriptLocalization.Get("Events/event_normal_16"); }
        }

        static public string event_normal_17
        {
            get { return ScriptLocalization.Get("Events/event_normal_17"); }
        }

        static public string event_normal_18
        {
            get { return ScriptLocalization.Get("Events/event_normal_18"); }
        }

        static public string event_normal_19
        {
            get { return ScriptLocalization.Get("Events/event_normal_19"); }
        }

        static public string event_normal_20
        {
            get { return ScriptLocalization.Get("Events/event_normal_20"); }
        }

        /// <summary>
        /// The only Events term without a number, so there is no index scheme for it; code must
        /// read this property by name or pass its exact key to Get.
        /// </summary>
        static public string event_runway
        {
            get { return ScriptLocalization.Get("Events/event_runway"); }
        }

        /// <summary>
        /// Start of the event_special_ny_ run, 01 to 04. It is a different key family from
        /// event_local_ny_ and event_static_ny_, even though all three share the _ny_ segment.
        /// </summary>
        static public string event_special_ny_01
        {
            get { return ScriptLocalization.Get("Events/event_special_ny_01"); }
        }

        static public string event_special_ny_02
        {
            get { return ScriptLocalization.Get("Events/event_special_ny_02"); }
        }

        static public string event_special_ny_03
        {
            get { return ScriptLocalization.Get("Events/event_special_ny_03"); }
        }

        static public string event_special_ny_04
        {
            get { return ScriptLocalization.Get("Events/event_special_ny_04"); }
        }

        /// <summary>
        /// Start of the event_static_ny_ run, 01 to 09. The family prefix in the key keeps these
        /// apart from the other numbered events that have the same suffix; for example
        /// event_static_ny_03 and event_local_ny_03 are different terms.
        /// </summary>
        static public string event_static_ny_01
        {
            get { return ScriptLocalization.Get("Events/event_static_ny_01"); }
        }

        static public string event_static_ny_02
        {
            get { return ScriptLocalization.Get("Events/event_static_ny_02"); }
        }

        static public string event_static_ny_03
        {
            get { return ScriptLocalization.Get("Events/event_static_ny_03"); }
        }

        static public string event_static_ny_04
        {
            get { return ScriptLocalization.Get("Events/event_static_ny_04"); }
        }

        static public string event_static_ny_05
        {
            get { return ScriptLocalization.Get("Events/event_static_ny_05"); }
        }

        static public string event_static_ny_06
        {
            get { return ScriptLocalization.Get("Events/event_static_ny_06"); }
        }

        static public string event_static_ny_07
        {
            get { return ScriptLocalization.Get("Events/event_static_ny_07"); }
        }

        static public string event_static_ny_08
        {
            get { return ScriptLocalization.Get("Events/event_static_ny_08"); }
        }

        static public string event_static_ny_09
        {
            get { return ScriptLocalization.Get("Events/event_static_ny_09"); }
        }
    };

    /// <summary>
    /// Terms filed under "GUI - Buttons/". The class name is the category with its separators
    /// turned into underscores: "GUI - Buttons" has a space, a hyphen and a space between its two
    /// words, which gives the three underscores. The keys keep the spaced form, so each literal
    /// must contain " - " even though the identifier cannot.
    /// </summary>
    public static class GUI___Buttons
    {
        static public string gui_b_account
        {
            // The key repeats the category exactly as "GUI - Buttons", spaces included. Dropping
            // or collapsing the spaces gives a different term string.
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_account"); }
        }

        static public string gui_b_allFriends
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_allFriends"); }
        }

        static public string gui_b_attend
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_attend"); }
        }

        static public string gui_b_awesome
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_awesome"); }
        }

        static public string gui_b_back
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_back"); }
        }

        static public string gui_b_cancel
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_cancel"); }
        }

        static public string gui_b_collect
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_collect"); }
        }

        /// <summary>
        /// A different term from GUI___Notifications.gui_n_collectRevenue. The category, the letter
        /// after gui_ and the letter case of "revenue" all differ between the two keys, so their
        /// texts can differ.
        /// </summary>
        static public string gui_b_collectrevenue
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_collectrevenue"); }
        }

        static public string gui_b_collectStars
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_collectStars"); }
        }

        /// <summary>
        /// This is the button term for FB. The popup and generic-text classes hold their own FB
        /// terms under other keys, and none of them affects this lookup.
        /// </summary>
        static public string gui_b_connectFB
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_connectFB"); }
        }

        static public string gui_b_customization
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_customization"); }
        }

        static public string gui_b_done
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_done"); }
        }

        static public string gui_b_dressingroom
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_dressingroom"); }
        }

        static public string gui_b_enterRunway
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_enterRunway"); }
        }

        static public string gui_b_exit
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_exit"); }
        }

        /// <summary>
        /// This key sits under the buttons category, so it is not the same term as
        /// GUI___Menu.gui_m_feed. The two property names differ only in the letter after gui_.
        /// </summary>
        static public string gui_b_feed
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_feed"); }
        }

        /// <summary>
        /// This term shares the gui_b_feed stem but is a separate key. Nothing in this code links
        /// the two, so changing one leaves the other untouched.
        /// </summary>
        static public string gui_b_feed_desc
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_feed_desc"); }
        }

        static public string gui_b_filter
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_filter"); }
        }

        static public string gui_b_findfriend
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_findfriend"); }
        }

        /// <summary>
        /// gui_b_finish and gui_b_finishNow (next) are two independent terms. A caller picks the
        /// text by picking the property.
        /// </summary>
        static public string gui_b_finish
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_finish"); }
        }

        static public string gui_b_finishNow
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_finishNow"); }
        }

        static public string gui_b_followUs
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_followUs"); }
        }

        static public string gui_b_forums
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_forums"); }
        }

        /// <summary>
        /// A separate key from GUI___Popups.gui_p_freeDiamonds. Both end in freeDiamonds, but the
        /// category and the letter after gui_ keep them apart.
        /// </summary>
        static public string gui_b_freeDiamonds
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_freeDiamonds"); }
        }

        static public string gui_b_giveStars
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_giveStars"); }
        }

        static public string gui_b_interior
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_interior"); }
        }

        static public string gui_b_letsgo
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_letsgo"); }
        }

        static public string gui_b_linkAccounts
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_linkAccounts"); }
        }

        static public string gui_b_makeup
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_makeup"); }
        }

        static public string gui_b_models
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_models"); }
        }

        static public string gui_b_music
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_music"); }
        }

        /// <summary>
        /// A different term from GUIGenericText.gui_t_newevent, which differs only in category and
        /// prefix letter. Use the one whose key holds the wanted text.
        /// </summary>
        static public string gui_b_newevent
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_newevent"); }
        }

        static public string gui_b_next
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_next"); }
        }

        static public string gui_b_nice
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_nice"); }
        }

        /// <summary>
        /// gui_b_off and gui_b_on (below) are separate terms. No getter here chooses between them,
        /// so a toggle label has to read one or the other according to its own state.
        /// </summary>
        static public string gui_b_off
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_off"); }
        }

        static public string gui_b_ok
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_ok"); }
        }

        static public string gui_b_on
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_on"); }
        }

        static public string gui_b_rateIt
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_rateIt"); }
        }

        static public string gui_b_recycle
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_recycle"); }
        }

        static public string gui_b_restoreAccount
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_restoreAccount"); }
        }

        static public string gui_b_select
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_select"); }
        }

        /// <summary>
        /// The key keeps the upper-case SFX exactly as written. This code passes the literal to Get
        /// unchanged, with no case folding.
        /// </summary>
        static public string gui_b_SFX
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_SFX"); }
        }

        static public string gui_b_share
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_share"); }
        }

        /// <summary>
        /// The gui_b_sort* getters from here on are independent terms, one per filter label. Each
        /// label needs its own read, and adding a filter means adding a getter with its own key.
        /// </summary>
        static public string gui_b_sortAll
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_sortAll"); }
        }

        static public string gui_b_sortfriends
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_sortfriends"); }
        }

        static public string gui_b_sortglobal
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_sortglobal"); }
        }

        static public string gui_b_sortlocal
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_sortlocal"); }
        }

        static public string gui_b_sorttoday
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_sorttoday"); }
        }

        static public string gui_b_sortweek
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_sortweek"); }
        }

        static public string gui_b_sound
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_sound"); }
        }

        static public string gui_b_styleMe
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_styleMe"); }
        }

        static public string gui_b_stylistas
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_stylistas"); }
        }

        static public string gui_b_support
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_support"); }
        }

        static public string gui_b_tnc
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_tnc"); }
        }

        static public string gui_b_topmodels
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_topmodels"); }
        }

        static public string gui_b_update
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_update"); }
        }

        static public string gui_b_upgrade
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_upgrade"); }
        }

        static public string gui_b_use
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_use"); }
        }

        /// <summary>
        /// gui_b_useShort is a separate term from gui_b_use. Which one a caller reads decides the
        /// text shown; neither is derived from the other here.
        /// </summary>
        static public string gui_b_useShort
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_useShort"); }
        }

        static public string gui_b_view
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_view"); }
        }

        /// <summary>
        /// A different term from GUIGenericText.gui_t_vote and gui_t_runwayVote. Only the prefix
        /// and category in the key tell them apart.
        /// </summary>
        static public string gui_b_vote
        {
            get { return ScriptLocalization.Get("GUI - Buttons/gui_b_vote"); }
        }
    };

    /// <summary>
    /// Terms filed under "GUI - Map Locations/". The space inside "Map Locations" becomes one more
    /// underscore, which gives the identifier GUI___Map_Locations, while the key keeps the spaces.
    /// </summary>
    public static class GUI___Map_Locations
    {
        static public string gui_l_agency
        {
            get { return ScriptLocalization.Get("GUI - Map Locations/gui_l_agency"); }
        }

        static public string gui_l_airport
        {
            get { return ScriptLocalization.Get("GUI - Map Locations/gui_l_airport"); }
        }

        static public string gui_l_covergirl
        {
            get { return ScriptLocalization.Get("GUI - Map Locations/gui_l_covergirl"); }
        }

        static public string gui_l_forsale
        {
            get { return ScriptLocalization.Get("GUI - Map Locations/gui_l_forsale"); }
        }

        /// <summary>
        /// Three home terms exist in separate classes: this one, GUI___Menu.gui_m_home and
        /// GUIGenericText.gui_t_home. Their keys differ in category and prefix letter, so the three
        /// getters can return different text.
        /// </summary>
        static public string gui_l_home
        {
            get { return ScriptLocalization.Get("GUI - Map Locations/gui_l_home"); }
        }

        static public string gui_l_london
        {
            get { return ScriptLocalization.Get("GUI - Map Locations/gui_l_london"); }
        }

        static public string gui_l_milan
        {
            get { return ScriptLocalization.Get("GUI - Map Locations/gui_l_milan"); }
        }

        /// <summary>
        /// The map-location keys for cities are single lower-case words, for example "GUI - Map
        /// Locations/gui_l_newyork". Code that builds them from a city name has to match this exact
        /// form.
        /// </summary>
        static public string gui_l_newyork
        {
            get { return ScriptLocalization.Get("GUI - Map Locations/gui_l_newyork"); }
        }

        static public string gui_l_paris
        {
            get { return ScriptLocalization.Get("GUI - Map Locations/gui_l_paris"); }
        }

        static public string gui_l_studio
        {
            get { return ScriptLocalization.Get("GUI - Map Locations/gui_l_studio"); }
        }

        static public string gui_l_tailor
        {
            get { return ScriptLocalization.Get("GUI - Map Locations/gui_l_tailor"); }
        }
    };

    /// <summary>
    /// Terms filed under "GUI - Menu/", named with the gui_m_ prefix. Like the other GUI
    /// categories, the identifier replaces " - " with three underscores.
    /// </summary>
    public static class GUI___Menu
    {
        static public string gui_m_city
        {
            get { return ScriptLocalization.Get("GUI - Menu/gui_m_city"); }
        }

        /// <summary>
        /// gui_m_feed is a menu term. Reading it never returns the buttons-category feed text,
        /// because the key names a different category.
        /// </summary>
        static public string gui_m_feed
        {
            get { return ScriptLocalization.Get("GUI - Menu/gui_m_feed"); }
        }

        static public string gui_m_friends
        {
            get { return ScriptLocalization.Get("GUI - Menu/gui_m_friends"); }
        }

        static public string gui_m_home
        {
            get { return ScriptLocalization.Get("GUI - Menu/gui_m_home"); }
        }

        static public string gui_m_news
        {
            get { return ScriptLocalization.Get("GUI - Menu/gui_m_news"); }
        }

        static public string gui_m_premium
        {
            get { return ScriptLocalization.Get("GUI - Menu/gui_m_premium"); }
        }

        static public string gui_m_profile
        {
            get { return ScriptLocalization.Get("GUI - Menu/gui_m_profile"); }
        }

        static public string gui_m_settings
        {
            get { return ScriptLocalization.Get("GUI - Menu/gui_m_settings"); }
        }

        /// <summary>
        /// A separate term from GUI___Notifications.gui_n_toplist; only the category and the letter
        /// after gui_ differ between the two keys.
        /// </summary>
        static public string gui_m_toplist
        {
            get { return ScriptLocalization.Get("GUI - Menu/gui_m_toplist"); }
        }
    };

    /// <summary>
    /// Terms filed under "GUI - Notifications/". Most use the gui_n_ prefix, but the last two use
    /// gui_no... The literal in each getter is what counts, not the naming pattern.
    /// </summary>
    public static class GUI___Notifications
    {
        static public string gui_n_collectintime
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_collectintime"); }
        }

        /// <summary>
        /// The key is spelled with a capital R in collectRevenue. The buttons-category term uses a
        /// lower-case r and a different category, so the two are separate lookups.
        /// </summary>
        static public string gui_n_collectRevenue
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_collectRevenue"); }
        }

        static public string gui_n_designerSpawned
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_designerSpawned"); }
        }

        static public string gui_n_eventdone
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_eventdone"); }
        }

        static public string gui_n_failedLink
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_failedLink"); }
        }

        static public string gui_n_feedReward
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_feedReward"); }
        }

        static public string gui_n_friendAccepted
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_friendAccepted"); }
        }

        static public string gui_n_friendRequest
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_friendRequest"); }
        }

        static public string gui_n_friendShowcasing
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_friendShowcasing"); }
        }

        static public string gui_n_friendsTimer
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_friendsTimer"); }
        }

        static public string gui_n_itemBought
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_itemBought"); }
        }

        static public string gui_n_multiAdditions
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_multiAdditions"); }
        }

        static public string gui_n_multiRequests
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_multiRequests"); }
        }

        static public string gui_n_notSecure
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_notSecure"); }
        }

        static public string gui_n_pushNotification
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_pushNotification"); }
        }

        static public string gui_n_showcaseExpired
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_showcaseExpired"); }
        }

        /// <summary>
        /// Another toplist term, distinct by key from the menu one; the notification and the menu
        /// entry can carry different wording.
        /// </summary>
        static public string gui_n_toplist
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_toplist"); }
        }

        static public string gui_n_topModel
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_topModel"); }
        }

        static public string gui_n_usedAsModel
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_usedAsModel"); }
        }

        static public string gui_n_wantToConnect
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_n_wantToConnect"); }
        }

        /// <summary>
        /// This key has no n_ part but is still filed under the "GUI - Notifications/" category.
        /// The getter passes it exactly as written.
        /// </summary>
        static public string gui_noGameCenter
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_noGameCenter"); }
        }

        /// <summary>
        /// A separate term that extends gui_noGameCenter's stem with "User". The two are
        /// independent keys, and each is read through its own property.
        /// </summary>
        static public string gui_noGameCenterUser
        {
            get { return ScriptLocalization.Get("GUI - Notifications/gui_noGameCenterUser"); }
        }
    };

    /// <summary>
    /// Terms filed under "GUI - Popups/". Most use gui_p_, but the last three getters use gui_t_
    /// inside this category. The category part of the key keeps them apart from the gui_t_ terms in
    /// GUIGenericText.
    /// </summary>
    public static class GUI___Popups
    {
        static public string gui_p_adError
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_adError"); }
        }

        static public string gui_p_adRewardFail
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_adRewardFail"); }
        }

        /// <summary>
        /// The property name and the key spell this term the same way, so renaming one requires
        /// changing the other and every caller to match.
        /// </summary>
        static public string gui_p_appartmentConfirm
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_appartmentConfirm"); }
        }

        static public string gui_p_collectAReward
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_collectAReward"); }
        }

        static public string gui_p_confirm
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_confirm"); }
        }

        static public string gui_p_connectionError
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_connectionError"); }
        }

        static public string gui_p_earlierApartment
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_earlierApartment"); }
        }

        static public string gui_p_enterUserName
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_enterUserName"); }
        }

        static public string gui_p_existingAccount
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_existingAccount"); }
        }

        static public string gui_p_existingAccount_desc
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_existingAccount_desc"); }
        }

        static public string gui_p_freeDiamonds
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_freeDiamonds"); }
        }

        static public string gui_p_gemsToCash
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_gemsToCash"); }
        }

        static public string gui_p_generalError
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_generalError"); }
        }

        static public string gui_p_gettingReward
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_gettingReward"); }
        }

        static public string gui_p_giveRating
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_giveRating"); }
        }

        static public string gui_p_itemBeingUsed
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_itemBeingUsed"); }
        }

        static public string gui_p_likeStylista
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_likeStylista"); }
        }

        /// <summary>
        /// A different term from GUIGenericText.gui_t_limitedOffer; the category and prefix letter
        /// in the key separate them.
        /// </summary>
        static public string gui_p_limitedOffer
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_limitedOffer"); }
        }

        static public string gui_p_loading
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_loading"); }
        }

        static public string gui_p_loggedInFacebook
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_loggedInFacebook"); }
        }

        /// <summary>
        /// gui_p_loggedInGC and gui_p_loggedInGP (next) are separate terms, and so are
        /// gui_p_loggedInFacebook above. A caller chooses which one to read; nothing here selects
        /// by platform.
        /// </summary>
        static public string gui_p_loggedInGC
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_loggedInGC"); }
        }

        static public string gui_p_loggedInGP
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_loggedInGP"); }
        }

        /// <summary>
        /// gui_p_lookSlotLocked_desc and gui_p_lookSlotLocked_title (next) are two independent
        /// keys. A popup that shows both must read each one separately.
        /// </summary>
        static public string gui_p_lookSlotLocked_desc
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_lookSlotLocked_desc"); }
        }

        static public string gui_p_lookSlotLocked_title
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_lookSlotLocked_title"); }
        }

        /// <summary>
        /// The three gui_p_nameError* getters are separate terms, one per kind of name error. The
        /// caller decides which one applies; no validation happens in this code.
        /// </summary>
        static public string gui_p_nameErrorCharacters
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_nameErrorCharacters"); }
        }

        static public string gui_p_nameErrorTaken
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_nameErrorTaken"); }
        }

        static public string gui_p_nameErrorTooShort
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_nameErrorTooShort"); }
        }

        /// <summary>
        /// gui_p_no and gui_p_yes (further down) are separate terms, each with its own key.
        /// </summary>
        static public string gui_p_no
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_no"); }
        }

        static public string gui_p_noFacebookUser
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_noFacebookUser"); }
        }

        static public string gui_p_noMoreEvents
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_noMoreEvents"); }
        }

        static public string gui_p_nothanks
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_nothanks"); }
        }

        static public string gui_p_outfitFull
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_outfitFull"); }
        }

        static public string gui_p_outfitNotFull
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_outfitNotFull"); }
        }

        static public string gui_p_outOfDiamonds
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_outOfDiamonds"); }
        }

        static public string gui_p_purchaseconfirmcolor
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_purchaseconfirmcolor"); }
        }

        static public string gui_p_storeError
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_storeError"); }
        }

        static public string gui_p_submitToRunway
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_submitToRunway"); }
        }

        static public string gui_p_sureQuit
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_sureQuit"); }
        }

        static public string gui_p_switchUser
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_switchUser"); }
        }

        static public string gui_p_TCtext
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_TCtext"); }
        }

        /// <summary>
        /// The gui_p_userexists* terms end in FB, GC or GP. Each is a different key, and the caller
        /// chooses among them.
        /// </summary>
        static public string gui_p_userexistsFB
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_userexistsFB"); }
        }

        static public string gui_p_userexistsGC
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_userexistsGC"); }
        }

        static public string gui_p_userexistsGP
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_userexistsGP"); }
        }

        static public string gui_p_userInvalid
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_userInvalid"); }
        }

        static public string gui_p_usernameError
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_usernameError"); }
        }

        static public string gui_p_watchAds
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_watchAds"); }
        }

        static public string gui_p_welcome
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_welcome"); }
        }

        static public string gui_p_yes
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_p_yes"); }
        }

        /// <summary>
        /// Uses gui_t_ while filed under "GUI - Popups/", so it is a different term from any gui_t_
        /// getter in GUIGenericText, even one with the same name after the prefix.
        /// </summary>
        static public string gui_t_inviteLimit
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_t_inviteLimit"); }
        }

        static public string gui_t_tryAgain
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_t_tryAgain"); }
        }

        static public string gui_t_unableToAuth
        {
            get { return ScriptLocalization.Get("GUI - Popups/gui_t_unableToAuth"); }
        }
    };

    /// <summary>
    /// Terms filed under "GUI - Resources/", one getter per resource name, each with the gui_r_
    /// prefix.
    /// </summary>
    public static class GUI___Resources
    {
        static public string gui_r_cash
        {
            get { return ScriptLocalization.Get("GUI - Resources/gui_r_cash"); }
        }

        static public string gui_r_fame
        {
            get { return ScriptLocalization.Get("GUI - Resources/gui_r_fame"); }
        }

        static public string gui_r_fans
        {
            get { return ScriptLocalization.Get("GUI - Resources/gui_r_fans"); }
        }

        static public string gui_r_gems
        {
            get { return ScriptLocalization.Get("GUI - Resources/gui_r_gems"); }
        }
    };

    /// <summary>
    /// Terms filed under "GUI - Stats/". The suffixes 1 to 4 have no zero padding, unlike Ranks and
    /// Events, so a key built from an index uses the bare digit: index 3 gives "GUI -
    /// Stats/gui_s_stat3".
    /// </summary>
    public static class GUI___Stats
    {
        static public string gui_s_stat1
        {
            get { return ScriptLocalization.Get("GUI - Stats/gui_s_stat1"); }
        }

        static public string gui_s_stat2
        {
            get { return ScriptLocalization.Get("GUI - Stats/gui_s_stat2"); }
        }

        static public string gui_s_stat3
        {
            get { return ScriptLocalization.Get("GUI - Stats/gui_s_stat3"); }
        }

        static public string gui_s_stat4
        {
            get { return ScriptLocalization.Get("GUI - Stats/gui_s_stat4"); }
        }
    };

    /// <summary>
    /// Terms filed under "GuidanceButtons/". This category has no "GUI - " prefix and no spaces, so
    /// the class name and the category match exactly.
    /// </summary>
    public static class GuidanceButtons
    {
        static public string guidance_crowns
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_crowns"); }
        }

        static public string guidance_dresscode
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_dresscode"); }
        }

        static public string guidance_emptyevent
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_emptyevent"); }
        }

        static public string guidance_fans
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_fans"); }
        }

        static public string guidance_level
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_level"); }
        }

        static public string guidance_likes
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_likes"); }
        }

        static public string guidance_rank
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_rank"); }
        }

        static public string guidance_stars
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_stars"); }
        }

        static public string guidance_successrate
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_successrate"); }
        }

        static public string guidance_topmodel
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_topmodel"); }
        }

        static public string guidance_topstylista
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_topstylista"); }
        }

        static public string guidance_username
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_username"); }
        }

        static public string guidance_worldstars
        {
            get { return ScriptLocalization.Get("GuidanceButtons/guidance_worldstars"); }
        }
    };

    /// <summary>
    /// Terms filed under "GUIGenericText/". The capitalised getters such as Accessories or Shoes
    /// use the bare word as the term, so ScriptLocalization.GUIGenericText.Shoes reads
    /// "GUIGenericText/Shoes". The rest use gui_t_, plus the single gui_agencyComeback.
    /// </summary>
    public static class GUIGenericText
    {
        static public string Accessories
        {
            get { return ScriptLocalization.Get("GUIGenericText/Accessories"); }
        }

        /// <summary>
        /// Alltime, Daily, Monthly and Weekly are four separate terms in this class. A caller
        /// mapping a period to a label must pick the matching getter.
        /// </summary>
        static public string Alltime
        {
            get { return ScriptLocalization.Get("GUIGenericText/Alltime"); }
        }

        static public string Bags
        {
            get { return ScriptLocalization.Get("GUIGenericText/Bags"); }
        }

        static public string Belts
        {
            get { return ScriptLocalization.Get("GUIGenericText/Belts"); }
        }

        static public string Blazers
        {
            get { return ScriptLocalization.Get("GUIGenericText/Blazers"); }
        }

        static public string Blouse
        {
            get { return ScriptLocalization.Get("GUIGenericText/Blouse"); }
        }

        /// <summary>
        /// Body, Face, Head and similar part names are separate keys. The term string is the
        /// capitalised word, and it must keep that exact case.
        /// </summary>
        static public string Body
        {
            get { return ScriptLocalization.Get("GUIGenericText/Body"); }
        }

        static public string Boots
        {
            get { return ScriptLocalization.Get("GUIGenericText/Boots"); }
        }

        static public string Bottoms
        {
            get { return ScriptLocalization.Get("GUIGenericText/Bottoms"); }
        }

        static public string Bra
        {
            get { return ScriptLocalization.Get("GUIGenericText/Bra"); }
        }

        static public string Bracelets
        {
            get { return ScriptLocalization.Get("GUIGenericText/Bracelets"); }
        }

        static public string Bronzer
        {
            get { return ScriptLocalization.Get("GUIGenericText/Bronzer"); }
        }

        static public string Brooches
        {
            get { return ScriptLocalization.Get("GUIGenericText/Brooches"); }
        }

        static public string Capes
        {
            get { return ScriptLocalization.Get("GUIGenericText/Capes"); }
        }

        static public string Charms
        {
            get { return ScriptLocalization.Get("GUIGenericText/Charms"); }
        }

        static public string Clutch
        {
            get { return ScriptLocalization.Get("GUIGenericText/Clutch"); }
        }

        static public string Coats
        {
            get { return ScriptLocalization.Get("GUIGenericText/Coats"); }
        }

        /// <summary>
        /// Multi-word names such as CollaredShirt keep their internal capitals in the key too, so
        /// the stored term has to carry the same letter case.
        /// </summary>
        static public string CollaredShirt
        {
            get { return ScriptLocalization.Get("GUIGenericText/CollaredShirt"); }
        }

        static public string Daily
        {
            get { return ScriptLocalization.Get("GUIGenericText/Daily"); }
        }

        static public string Dresses
        {
            get { return ScriptLocalization.Get("GUIGenericText/Dresses"); }
        }

        static public string Earrings
        {
            get { return ScriptLocalization.Get("GUIGenericText/Earrings"); }
        }

        /// <summary>
        /// Easy, Medium, Normal, Hard and Impossible appear at separate places in this class. Each
        /// is its own term, and nothing here orders or relates them.
        /// </summary>
        static public string Easy
        {
            get { return ScriptLocalization.Get("GUIGenericText/Easy"); }
        }

        static public string Eyebrows
        {
            get { return ScriptLocalization.Get("GUIGenericText/Eyebrows"); }
        }

        static public string Eyeglitter
        {
            get { return ScriptLocalization.Get("GUIGenericText/Eyeglitter"); }
        }

        static public string Eyeliner
        {
            get { return ScriptLocalization.Get("GUIGenericText/Eyeliner"); }
        }

        static public string Eyepencil
        {
            get { return ScriptLocalization.Get("GUIGenericText/Eyepencil"); }
        }

        static public string Eyes
        {
            get { return ScriptLocalization.Get("GUIGenericText/Eyes"); }
        }

        static public string Eyeshadow
        {
            get { return ScriptLocalization.Get("GUIGenericText/Eyeshadow"); }
        }

        static public string Face
        {
            get { return ScriptLocalization.Get("GUIGenericText/Face"); }
        }

        static public string FaceAccessory
        {
            get { return ScriptLocalization.Get("GUIGenericText/FaceAccessory"); }
        }

        static public string FaceJewelry
        {
            get { return ScriptLocalization.Get("GUIGenericText/FaceJewelry"); }
        }

        static public string Facemask
        {
            get { return ScriptLocalization.Get("GUIGenericText/Facemask"); }
        }

        static public string FaceShape
        {
            get { return ScriptLocalization.Get("GUIGenericText/FaceShape"); }
        }

        static public string FauxFur
        {
            get { return ScriptLocalization.Get("GUIGenericText/FauxFur"); }
        }

        static public string Flats
        {
            get { return ScriptLocalization.Get("GUIGenericText/Flats"); }
        }

        static public string Freckles
        {
            get { return ScriptLocalization.Get("GUIGenericText/Freckles"); }
        }

        static public string Glasses
        {
            get { return ScriptLocalization.Get("GUIGenericText/Glasses"); }
        }

        static public string Glitter
        {
            get { return ScriptLocalization.Get("GUIGenericText/Glitter"); }
        }

        static public string Gloves
        {
            get { return ScriptLocalization.Get("GUIGenericText/Gloves"); }
        }

        /// <summary>
        /// The only key in this class with the gui_ prefix but without t_ after it; the literal is
        /// passed exactly as written.
        /// </summary>
        static public string gui_agencyComeback
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_agencyComeback"); }
        }

        /// <summary>
        /// The first getter with the gui_t_ prefix. The key joins the category and the term with a
        /// slash, for example "GUIGenericText/gui_t_acceptFriend".
        /// </summary>
        static public string gui_t_acceptFriend
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_acceptFriend"); }
        }

        static public string gui_t_activeShowcase
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_activeShowcase"); }
        }

        static public string gui_t_ad
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_ad"); }
        }

        static public string gui_t_addCaption
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_addCaption"); }
        }

        static public string gui_t_agencyNoEntries
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_agencyNoEntries"); }
        }

        static public string gui_t_agencyStyledYou
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_agencyStyledYou"); }
        }

        static public string gui_t_all
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_all"); }
        }

        static public string gui_t_at
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_at"); }
        }

        static public string gui_t_beauty
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_beauty"); }
        }

        static public string gui_t_beenStyled
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_beenStyled"); }
        }

        static public string gui_t_buy
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_buy"); }
        }

        static public string gui_t_buyCash
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_buyCash"); }
        }

        static public string gui_t_buyGems
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_buyGems"); }
        }

        static public string gui_t_buyStyleSlot
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_buyStyleSlot"); }
        }

        static public string gui_t_chooselook
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_chooselook"); }
        }

        /// <summary>
        /// A single term; this class has no plural or counted variants, so any number shown
        /// alongside it has to be formatted by the caller.
        /// </summary>
        static public string gui_t_congrats
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_congrats"); }
        }

        static public string gui_t_Connected
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_Connected"); }
        }

        static public string gui_t_continue
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_continue"); }
        }

        static public string gui_t_covergirlBeauty
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_covergirlBeauty"); }
        }

        static public string gui_t_covergirlFashion
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_covergirlFashion"); }
        }

        static public string gui_t_createnew
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_createnew"); }
        }

        static public string gui_t_dailyDiamonds
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_dailyDiamonds"); }
        }

        static public string gui_t_dailyReward
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_dailyReward"); }
        }

        static public string gui_t_dressCodeMatch
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_dressCodeMatch"); }
        }

        static public string gui_t_earnedStars
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_earnedStars"); }
        }

        static public string gui_t_empty
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_empty"); }
        }

        static public string gui_t_enlisted
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_enlisted"); }
        }

        static public string gui_t_enterEvent
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_enterEvent"); }
        }

        static public string gui_t_enterName
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_enterName"); }
        }

        static public string gui_t_event
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_event"); }
        }

        static public string gui_t_eventCap
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_eventCap"); }
        }

        static public string gui_t_eventLV
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_eventLV"); }
        }

        static public string gui_t_eventpref
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_eventpref"); }
        }

        static public string gui_t_eventResult
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_eventResult"); }
        }

        static public string gui_t_events
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_events"); }
        }

        static public string gui_t_eventTime
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_eventTime"); }
        }

        static public string gui_t_facebook
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_facebook"); }
        }

        static public string gui_t_facebookshare
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_facebookshare"); }
        }

        static public string gui_t_fashion
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_fashion"); }
        }

        static public string gui_t_FBshareShort
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_FBshareShort"); }
        }

        static public string gui_t_feedSmallReward
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_feedSmallReward"); }
        }

        static public string gui_t_feedThanks
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_feedThanks"); }
        }

        static public string gui_t_finishEvent_desc
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_finishEvent_desc"); }
        }

        static public string gui_t_for
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_for"); }
        }

        static public string gui_t_free
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_free"); }
        }

        /// <summary>
        /// The gui_t_friends*_desc and _title getters come in pairs with separate keys. A dialog
        /// showing both reads two properties.
        /// </summary>
        static public string gui_t_friendsAccept_desc
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_friendsAccept_desc"); }
        }

        static public string gui_t_friendsAccept_title
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_friendsAccept_title"); }
        }

        static public string gui_t_friendsCap_desc
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_friendsCap_desc"); }
        }

        static public string gui_t_friendsCap_title
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_friendsCap_title"); }
        }

        static public string gui_t_friendsList
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_friendsList"); }
        }

        static public string gui_t_friendsRemove_desc
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_friendsRemove_desc"); }
        }

        static public string gui_t_friendsRemove_title
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_friendsRemove_title"); }
        }

        static public string gui_t_friendsRequest_desc
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_friendsRequest_desc"); }
        }

        static public string gui_t_friendsRequest_title
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_friendsRequest_title"); }
        }

        static public string gui_t_GameCenter
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_GameCenter"); }
        }

        static public string gui_t_getDailyDiamonds
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_getDailyDiamonds"); }
        }

        /// <summary>
        /// gui_t_height, gui_t_size and gui_t_width are separate terms, each with its own key.
        /// </summary>
        static public string gui_t_height
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_height"); }
        }

        static public string gui_t_home
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_home"); }
        }

        static public string gui_t_items
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_items"); }
        }

        static public string gui_t_itemUpgraded
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_itemUpgraded"); }
        }

        static public string gui_t_levelup
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_levelup"); }
        }

        static public string gui_t_likes
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_likes"); }
        }

        static public string gui_t_likesText
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_likesText"); }
        }

        /// <summary>
        /// The generic-text counterpart of GUI___Popups.gui_p_limitedOffer. The keys differ, so the
        /// two can return different text.
        /// </summary>
        static public string gui_t_limitedOffer
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_limitedOffer"); }
        }

        static public string gui_t_limitedTime
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_limitedTime"); }
        }

        static public string gui_t_locked
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_locked"); }
        }

        static public string gui_t_lv
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_lv"); }
        }

        static public string gui_t_modellingRewards
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_modellingRewards"); }
        }

        static public string gui_t_monday
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_monday"); }
        }

        static public string gui_t_musicVolume
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_musicVolume"); }
        }

        static public string gui_t_mylooks
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_mylooks"); }
        }

        static public string gui_t_new
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_new"); }
        }

        static public string gui_t_newapartment
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_newapartment"); }
        }

        /// <summary>
        /// Different from GUI___Buttons.gui_b_newevent; only the category and the prefix letter
        /// separate the keys.
        /// </summary>
        static public string gui_t_newevent
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_newevent"); }
        }

        static public string gui_t_newItems
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_newItems"); }
        }

        static public string gui_t_newRank
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_newRank"); }
        }

        static public string gui_t_newVersion
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_newVersion"); }
        }

        static public string gui_t_noShows
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_noShows"); }
        }

        static public string gui_t_notEnoughCash
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_notEnoughCash"); }
        }

        static public string gui_t_notEnoughGems
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_notEnoughGems"); }
        }

        static public string gui_t_notEnoughRoom
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_notEnoughRoom"); }
        }

        static public string gui_t_notEnoughStars
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_notEnoughStars"); }
        }

        static public string gui_t_notEnoughTickets
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_notEnoughTickets"); }
        }

        static public string gui_t_owned
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_owned"); }
        }

        static public string gui_t_pickModel
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_pickModel"); }
        }

        static public string gui_t_play
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_play"); }
        }

        static public string gui_t_popular
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_popular"); }
        }

        static public string gui_t_position
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_position"); }
        }

        static public string gui_t_previousEvent
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_previousEvent"); }
        }

        static public string gui_t_rank
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_rank"); }
        }

        static public string gui_t_receivedStars
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_receivedStars"); }
        }

        static public string gui_t_reconnectButton
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_reconnectButton"); }
        }

        /// <summary>
        /// The _android and _iOS variants (next) are separate keys. The platform choice is left to
        /// the caller, which must use each exact spelling, including case.
        /// </summary>
        static public string gui_t_reconnectDescription_android
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_reconnectDescription_android"); }
        }

        static public string gui_t_reconnectDescription_iOS
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_reconnectDescription_iOS"); }
        }

        static public string gui_t_recycle
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_recycle"); }
        }

        static public string gui_t_recycleReward
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_recycleReward"); }
        }

        static public string gui_t_rewards
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_rewards"); }
        }

        static public string gui_t_runway
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_runway"); }
        }

        static public string gui_t_runwayCap
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_runwayCap"); }
        }

        static public string gui_t_RunwayError
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_RunwayError"); }
        }

        static public string gui_t_runwayInvite
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_runwayInvite"); }
        }

        static public string gui_t_runwayProgess
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_runwayProgess"); }
        }

        static public string gui_t_runwayQuestion
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_runwayQuestion"); }
        }

        static public string gui_t_runwayReward
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_runwayReward"); }
        }

        static public string gui_t_runwayVote
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_runwayVote"); }
        }

        /// <summary>
        /// The safeguard pair is cased _Android and _IOS, unlike the reconnect pair's _android and
        /// _iOS. Code that builds these keys from a platform name cannot use one casing for both
        /// pairs.
        /// </summary>
        static public string gui_t_safeguard_Android
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_safeguard_Android"); }
        }

        static public string gui_t_safeguard_IOS
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_safeguard_IOS"); }
        }

        static public string gui_t_settings
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_settings"); }
        }

        static public string gui_t_settingsnotifications
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_settingsnotifications"); }
        }

        static public string gui_t_share
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_share"); }
        }

        static public string gui_t_shareFacebook
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_shareFacebook"); }
        }

        static public string gui_t_sharingAnother
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_sharingAnother"); }
        }

        static public string gui_t_sharingDone
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_sharingDone"); }
        }

        static public string gui_t_sharingFailed
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_sharingFailed"); }
        }

        static public string gui_t_sharingOptions
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_sharingOptions"); }
        }

        static public string gui_t_sharingProgress
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_sharingProgress"); }
        }

        static public string gui_t_signInFB
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_signInFB"); }
        }

        static public string gui_t_size
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_size"); }
        }

        static public string gui_t_smallThanks
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_smallThanks"); }
        }

        static public string gui_t_soundVolume
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_soundVolume"); }
        }

        static public string gui_t_specialOffer
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_specialOffer"); }
        }

        static public string gui_t_storeWillOpen
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_storeWillOpen"); }
        }

        /// <summary>
        /// gui_t_style, gui_t_styled and gui_t_styleFriends are three separate terms that share a
        /// stem; reading one never returns another.
        /// </summary>
        static public string gui_t_style
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_style"); }
        }

        static public string gui_t_styled
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_styled"); }
        }

        static public string gui_t_styleFriends
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_styleFriends"); }
        }

        static public string gui_t_successRate
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_successRate"); }
        }

        static public string gui_t_timeLeft
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_timeLeft"); }
        }

        static public string gui_t_unlocked
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_unlocked"); }
        }

        static public string gui_t_unlockedApp
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_unlockedApp"); }
        }

        static public string gui_t_unlockedAt
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_unlockedAt"); }
        }

        static public string gui_t_unlockedLookSlot
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_unlockedLookSlot"); }
        }

        static public string gui_t_unlockedMakeup
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_unlockedMakeup"); }
        }

        static public string gui_t_unlockedNew
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_unlockedNew"); }
        }

        static public string gui_t_unlockedStore
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_unlockedStore"); }
        }

        static public string gui_t_unlocklookslot
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_unlocklookslot"); }
        }

        static public string gui_t_unlocksAt
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_unlocksAt"); }
        }

        static public string gui_t_updatedDaily
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_updatedDaily"); }
        }

        static public string gui_t_usernameChange
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_usernameChange"); }
        }

        static public string gui_t_vip_badge
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_vip_badge"); }
        }

        static public string gui_t_vip_home
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_vip_home"); }
        }

        /// <summary>
        /// A separate key from GUI___Buttons.gui_b_vote and from gui_t_runwayVote in this class.
        /// </summary>
        static public string gui_t_vote
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_vote"); }
        }

        static public string gui_t_wantPurchase
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_wantPurchase"); }
        }

        static public string gui_t_wardrobe
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_wardrobe"); }
        }

        static public string gui_t_wardrobeslots
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_wardrobeslots"); }
        }

        static public string gui_t_wardrobeupgrade
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_wardrobeupgrade"); }
        }

        static public string gui_t_watchAd
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_watchAd"); }
        }

        static public string gui_t_wearing
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_wearing"); }
        }

        static public string gui_t_width
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_width"); }
        }

        static public string gui_t_you_earned
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_you_earned"); }
        }

        static public string gui_t_yourShows
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_yourShows"); }
        }

        static public string gui_t_YouWon
        {
            get { return ScriptLocalization.Get("GUIGenericText/gui_t_YouWon"); }
        }

        /// <summary>
        /// After the gui_t_ block, the capitalised single-word terms continue. They behave the same
        /// as those before it: the key is "GUIGenericText/" plus the word.
        /// </summary>
        static public string Hair
        {
            get { return ScriptLocalization.Get("GUIGenericText/Hair"); }
        }

        static public string Handbags
        {
            get { return ScriptLocalization.Get("GUIGenericText/Handbags"); }
        }

        static public string Handwear
        {
            get { return ScriptLocalization.Get("GUIGenericText/Handwear"); }
        }

        static public string Hard
        {
            get { return ScriptLocalization.Get("GUIGenericText/Hard"); }
        }

        static public string Hat
        {
            get { return ScriptLocalization.Get("GUIGenericText/Hat"); }
        }

        static public string Head
        {
            get { return ScriptLocalization.Get("GUIGenericText/Head"); }
        }

        static public string Heels
        {
            get { return ScriptLocalization.Get("GUIGenericText/Heels"); }
        }

        static public string Highlight
        {
            get { return ScriptLocalization.Get("GUIGenericText/Highlight"); }
        }

        static public string Impossible
        {
            get { return ScriptLocalization.Get("GUIGenericText/Impossible"); }
        }

        static public string Intimates
        {
            get { return ScriptLocalization.Get("GUIGenericText/Intimates"); }
        }

        static public string Jackets
        {
            get { return ScriptLocalization.Get("GUIGenericText/Jackets"); }
        }

        static public string Jeans
        {
            get { return ScriptLocalization.Get("GUIGenericText/Jeans"); }
        }

        static public string Jewelry
        {
            get { return ScriptLocalization.Get("GUIGenericText/Jewelry"); }
        }

        static public string Jumpsuits
        {
            get { return ScriptLocalization.Get("GUIGenericText/Jumpsuits"); }
        }

        static public string Leggings
        {
            get { return ScriptLocalization.Get("GUIGenericText/Leggings"); }
        }

        static public string Lipglitter
        {
            get { return ScriptLocalization.Get("GUIGenericText/Lipglitter"); }
        }

        static public string Lipliner
        {
            get { return ScriptLocalization.Get("GUIGenericText/Lipliner"); }
        }

        static public string Lips
        {
            get { return ScriptLocalization.Get("GUIGenericText/Lips"); }
        }

        static public string Lipstick
        {
            get { return ScriptLocalization.Get("GUIGenericText/Lipstick"); }
        }

        static public string Loafers
        {
            get { return ScriptLocalization.Get("GUIGenericText/Loafers"); }
        }

        /// <summary>
        /// Long, Medium and Short are separate terms with no link to each other in this code.
        /// </summary>
        static public string Long
        {
            get { return ScriptLocalization.Get("GUIGenericText/Long"); }
        }

        static public string Luggage
        {
            get { return ScriptLocalization.Get("GUIGenericText/Luggage"); }
        }

        static public string Mascara
        {
            get { return ScriptLocalization.Get("GUIGenericText/Mascara"); }
        }

        static public string Medium
        {
            get { return ScriptLocalization.Get("GUIGenericText/Medium"); }
        }

        static public string Monthly
        {
            get { return ScriptLocalization.Get("GUIGenericText/Monthly"); }
        }

        static public string Mouth
        {
            get { return ScriptLocalization.Get("GUIGenericText/Mouth"); }
        }

        static public string Necklace
        {
            get { return ScriptLocalization.Get("GUIGenericText/Necklace"); }
        }

        static public string Normal
        {
            get { return ScriptLocalization.Get("GUIGenericText/Normal"); }
        }

        static public string Nose
        {
            get { return ScriptLocalization.Get("GUIGenericText/Nose"); }
        }

        /// <summary>
        /// Outerwear and Outwear (two getters down) are two different keys with separate
        /// properties. The text returned depends on which term a caller names.
        /// </summary>
        static public string Outerwear
        {
            get { return ScriptLocalization.Get("GUIGenericText/Outerwear"); }
        }

        static public string Outwear
        {
            get { return ScriptLocalization.Get("GUIGenericText/Outwear"); }
        }

        static public string Pants
        {
            get { return ScriptLocalization.Get("GUIGenericText/Pants"); }
        }

        static public string Platforms
        {
            get { return ScriptLocalization.Get("GUIGenericText/Platforms"); }
        }

        static public string Poses
        {
            get { return ScriptLocalization.Get("GUIGenericText/Poses"); }
        }

        static public string Rings
        {
            get { return ScriptLocalization.Get("GUIGenericText/Rings"); }
        }

        static public string Rouge
        {
            get { return ScriptLocalization.Get("GUIGenericText/Rouge"); }
        }

        static public string Sandals
        {
            get { return ScriptLocalization.Get("GUIGenericText/Sandals"); }
        }

        static public string Scarves
        {
            get { return ScriptLocalization.Get("GUIGenericText/Scarves"); }
        }

        static public string Shoes
        {
            get { return ScriptLocalization.Get("GUIGenericText/Shoes"); }
        }

        static public string Short
        {
            get { return ScriptLocalization.Get("GUIGenericText/Short"); }
        }

        static public string Shorts
        {
            get { return ScriptLocalization.Get("GUIGenericText/Shorts"); }
        }

        static public string ShoulderBags
        {
            get { return ScriptLocalization.Get("GUIGenericText/ShoulderBags"); }
        }

        static public string SkinColor
        {
            get { return ScriptLocalization.Get("GUIGenericText/SkinColor"); }
        }

        static public string Skirts
        {
            get { return ScriptLocalization.Get("GUIGenericText/Skirts"); }
        }

        static public string Sneakers
        {
            get { return ScriptLocalization.Get("GUIGenericText/Sneakers"); }
        }

        static public string Socks
        {
            get { return ScriptLocalization.Get("GUIGenericText/Socks"); }
        }

        static public string Sweater
        {
            get { return ScriptLocalization.Get("GUIGenericText/Sweater"); }
        }

        static public string Sweatshirt
        {
            get { return ScriptLocalization.Get("GUIGenericText/Sweatshirt"); }
        }

        static public string Swimsuits
        {
            get { return ScriptLocalization.Get("GUIGenericText/Swimsuits"); }
        }

        static public string TankTops
        {
            get { return ScriptLocalization.Get("GUIGenericText/TankTops"); }
        }

        static public string Ties
        {
            get { return ScriptLocalization.Get("GUIGenericText/Ties"); }
        }

        static public string Tights
        {
            get { return ScriptLocalization.Get("GUIGenericText/Tights"); }
        }

        /// <summary>
        /// Top and Tops (next) are separate terms; the plural is its own key, not one derived from
        /// Top.
        /// </summary>
        static public string Top
        {
            get { return ScriptLocalization.Get("GUIGenericText/Top"); }
        }

        static public string Tops
        {
            get { return ScriptLocalization.Get("GUIGenericText/Tops"); }
        }

        /// <summary>
        /// TShirt keeps two leading capitals in both the property name and the key, and the literal
        /// must match the stored term in case.
        /// </summary>
        static public string TShirt
        {
            get { return ScriptLocalization.Get("GUIGenericText/TShirt"); }
        }

        static public string UnderwearColor
        {
            get { return ScriptLocalization.Get("GUIGenericText/UnderwearColor"); }
        }

        static public string Vests
        {
            get { return ScriptLocalization.Get("GUIGenericText/Vests"); }
        }

        static public string Watches
        {
            get { return ScriptLocalization.Get("GUIGenericText/Watches"); }
        }

        static public string Weekly
        {
            get { return ScriptLocalization.Get("GUIGenericText/Weekly"); }
        }
    };

    /// <summary>
    /// Terms filed under "IntroReel/", numbered with two digits from 01 to 04.
    /// </summary>
    public static class IntroReel
    {
        static public string intro_reel_01
        {
            get { return ScriptLocalization.Get("IntroReel/intro_reel_01"); }
        }

        static public string intro_reel_02
        {
            get { return ScriptLocalization.Get("IntroReel/intro_reel_02"); }
        }

        static public string intro_reel_03
        {
            get { return ScriptLocalization.Get("IntroReel/intro_reel_03"); }
        }

        static public string intro_reel_04
        {
            get { return ScriptLocalization.Get("IntroReel/intro_reel_04"); }
        }
    };

    /// <summary>
    /// Terms filed under "Onboarding/", keyed as zoey_ plus a two-digit number. Getters cover 01 to
    /// 55 and 60 to 73, so a loop over consecutive numbers cannot rely on every value having a
    /// property. Get still accepts any built key and passes it to GetTermTranslation.
    /// </summary>
    public static class Onboarding
    {
        /// <summary>
        /// Worked example: Onboarding.zoey_01 calls Get("Onboarding/zoey_01"), which becomes
        /// GetTermTranslation("Onboarding/zoey_01", false, 0).
        /// </summary>
        static public string zoey_01
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_01"); }
        }

        static public string zoey_02
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_02"); }
        }

        static public string zoey_03
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_03"); }
        }

        static public string zoey_04
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_04"); }
        }

        static public string zoey_05
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_05"); }
        }

        static public string zoey_06
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_06"); }
        }

        static public string zoey_07
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_07"); }
        }

        static public string zoey_08
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_08"); }
        }

        static public string zoey_09
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_09"); }
        }

        static public string zoey_10
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_10"); }
        }

        static public string zoey_11
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_11"); }
        }

        static public string zoey_12
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_12"); }
        }

        static public string zoey_13
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_13"); }
        }

        static public string zoey_14
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_14"); }
        }

        static public string zoey_15
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_15"); }
        }

        static public string zoey_16
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_16"); }
        }

        static public string zoey_17
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_17"); }
        }

        static public string zoey_18
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_18"); }
        }

        static public string zoey_19
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_19"); }
        }

        static public string zoey_20
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_20"); }
        }

        static public string zoey_21
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_21"); }
        }

        static public string zoey_22
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_22"); }
        }

        static public string zoey_23
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_23"); }
        }

        static public string zoey_24
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_24"); }
        }

        static public string zoey_25
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_25"); }
        }

        static public string zoey_26
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_26"); }
        }

        static public string zoey_27
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_27"); }
        }

        static public string zoey_28
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_28"); }
        }

        static public string zoey_29
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_29"); }
        }

        static public string zoey_30
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_30"); }
        }

        static public string zoey_31
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_31"); }
        }

        static public string zoey_32
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_32"); }
        }

        static public string zoey_33
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_33"); }
        }

        static public string zoey_34
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_34"); }
        }

        static public string zoey_35
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_35"); }
        }

        static public string zoey_36
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_36"); }
        }

        static public string zoey_37
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_37"); }
        }

        static public string zoey_38
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_38"); }
        }

        static public string zoey_39
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_39"); }
        }

        static public string zoey_40
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_40"); }
        }

        static public string zoey_41
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_41"); }
        }

        static public string zoey_42
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_42"); }
        }

        static public string zoey_43
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_43"); }
        }

        static public string zoey_44
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_44"); }
        }

        static public string zoey_45
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_45"); }
        }

        static public string zoey_46
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_46"); }
        }

        static public string zoey_47
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_47"); }
        }

        static public string zoey_48
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_48"); }
        }

        static public string zoey_49
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_49"); }
        }

        static public string zoey_50
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_50"); }
        }

        static public string zoey_51
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_51"); }
        }

        static public string zoey_52
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_52"); }
        }

        static public string zoey_53
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_53"); }
        }

        static public string zoey_54
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_54"); }
        }

        /// <summary>
        /// zoey_55 is followed directly by zoey_60. Code stepping through these properties by
        /// number has to allow for that jump.
        /// </summary>
        static public string zoey_55
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_55"); }
        }

        /// <summary>
        /// The numbering starts again at 60 and runs without gaps to zoey_73.
        /// </summary>
        static public string zoey_60
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_60"); }
        }

        static public string zoey_61
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_61"); }
        }

        static public string zoey_62
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_62"); }
        }

        static public string zoey_63
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_63"); }
        }

        static public string zoey_64
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_64"); }
        }

        static public string zoey_65
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_65"); }
        }

        static public string zoey_66
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_66"); }
        }

        static public string zoey_67
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_67"); }
        }

        static public string zoey_68
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_68"); }
        }

        static public string zoey_69
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_69"); }
        }

        static public string zoey_70
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_70"); }
        }

        static public string zoey_71
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_71"); }
        }

        static public string zoey_72
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_72"); }
        }

        static public string zoey_73
        {
            get { return ScriptLocalization.Get("Onboarding/zoey_73"); }
        }
    };

    /// <summary>
    /// Terms filed under "RandomizedLocations/". The two families pad their numbers differently:
    /// london_ uses two digits (01 to 30) and newyork_ uses bare digits (1 to 31). Index 5 gives
    /// "RandomizedLocations/london_05" but "RandomizedLocations/newyork_5", so code building these
    /// keys must format each family its own way.
    /// </summary>
    public static class RandomizedLocations
    {
        /// <summary>
        /// london_ keys carry two-digit numbers; a key built as "london_5" would not match this
        /// term's "london_05".
        /// </summary>
        static public string london_01
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_01"); }
        }

        static public string london_02
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_02"); }
        }

        static public string london_03
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_03"); }
        }

        static public string london_04
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_04"); }
        }

        static public string london_05
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_05"); }
        }

        static public string london_06
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_06"); }
        }

        static public string london_07
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_07"); }
        }

        static public string london_08
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_08"); }
        }

        static public string london_09
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_09"); }
        }

        static public string london_10
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_10"); }
        }

        static public string london_11
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_11"); }
        }

        static public string london_12
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_12"); }
        }

        static public string london_13
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_13"); }
        }

        static public string london_14
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_14"); }
        }

        static public string london_15
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_15"); }
        }

        static public string london_16
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_16"); }
        }

        static public string london_17
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_17"); }
        }

        static public string london_18
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_18"); }
        }

        static public string london_19
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_19"); }
        }

        static public string london_20
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_20"); }
        }

        static public string london_21
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_21"); }
        }

        static public string london_22
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_22"); }
        }

        static public string london_23
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_23"); }
        }

        static public string london_24
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_24"); }
        }

        static public string london_25
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_25"); }
        }

        static public string london_26
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_26"); }
        }

        static public string london_27
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_27"); }
        }

        static public string london_28
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_28"); }
        }

        static public string london_29
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_29"); }
        }

        static public string london_30
        {
            get { return ScriptLocalization.Get("RandomizedLocations/london_30"); }
        }

        /// <summary>
        /// The number has no padding. Because the getters are listed in text order, newyork_10
        /// through newyork_19 follow newyork_1, and newyork_2 comes after them; the order of the
        /// getters has no effect on lookup.
        /// </summary>
        static public string newyork_1
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_1"); }
        }

        static public string newyork_10
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_10"); }
        }

        static public string newyork_11
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_11"); }
        }

        static public string newyork_12
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_12"); }
        }

        static public string newyork_13
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_13"); }
        }

        static public string newyork_14
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_14"); }
        }

        static public string newyork_15
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_15"); }
        }

        static public string newyork_16
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_16"); }
        }

        static public string newyork_17
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_17"); }
        }

        static public string newyork_18
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_18"); }
        }

        static public string newyork_19
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_19"); }
        }

        /// <summary>
        /// newyork_2 sits after newyork_19 because "2" sorts after "19" as text; its key is still
        /// the unpadded "newyork_2".
        /// </summary>
        static public string newyork_2
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_2"); }
        }

        static public string newyork_20
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_20"); }
        }

        static public string newyork_21
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_21"); }
        }

        static public string newyork_22
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_22"); }
        }

        static public string newyork_23
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_23"); }
        }

        static public string newyork_24
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_24"); }
        }

        static public string newyork_25
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_25"); }
        }

        static public string newyork_26
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_26"); }
        }

        static public string newyork_27
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_27"); }
        }

        static public string newyork_28
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_28"); }
        }

        static public string newyork_29
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_29"); }
        }

        static public string newyork_3
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_3"); }
        }

        static public string newyork_30
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_30"); }
        }

        /// <summary>
        /// newyork_31 has the highest number in this family, one more than the london_ family's
        /// highest (30).
        /// </summary>
        static public string newyork_31
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_31"); }
        }

        static public string newyork_4
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_4"); }
        }

        static public string newyork_5
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_5"); }
        }

        static public string newyork_6
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_6"); }
        }

        static public string newyork_7
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_7"); }
        }

        static public string newyork_8
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_8"); }
        }

        static public string newyork_9
        {
            get { return ScriptLocalization.Get("RandomizedLocations/newyork_9"); }
        }
    };

    /// <summary>
    /// Terms filed under "Ranks/", numbered with two digits from rank_01 to rank_18. A rank index n
    /// maps to "Ranks/rank_" plus n padded to two digits, so 4 gives "Ranks/rank_04".
    /// </summary>
    public static class Ranks
    {
        static public string rank_01
        {
            get { return ScriptLocalization.Get("Ranks/rank_01"); }
        }

        static public string rank_02
        {
            get { return ScriptLocalization.Get("Ranks/rank_02"); }
        }

        static public string rank_03
        {
            get { return ScriptLocalization.Get("Ranks/rank_03"); }
        }

        static public string rank_04
        {
            get { return ScriptLocalization.Get("Ranks/rank_04"); }
        }

        static public string rank_05
        {
            get { return ScriptLocalization.Get("Ranks/rank_05"); }
        }

        static public string rank_06
        {
            get { return ScriptLocalization.Get("Ranks/rank_06"); }
        }

        static public string rank_07
        {
            get { return ScriptLocalization.Get("Ranks/rank_07"); }
        }

        static public string rank_08
        {
            get { return ScriptLocalization.Get("Ranks/rank_08"); }
        }

        static public string rank_09
        {
            get { return ScriptLocalization.Get("Ranks/rank_09"); }
        }

        static public string rank_10
        {
            get { return ScriptLocalization.Get("Ranks/rank_10"); }
        }

        static public string rank_11
        {
            get { return ScriptLocalization.Get("Ranks/rank_11"); }
        }

        static public string rank_12
        {
            get { return ScriptLocalization.Get("Ranks/rank_12"); }
        }

        static public string rank_13
        {
            get { return ScriptLocalization.Get("Ranks/rank_13"); }
        }

        static public string rank_14
        {
            get { return ScriptLocalization.Get("Ranks/rank_14"); }
        }

        static public string rank_15
        {
            get { return ScriptLocalization.Get("Ranks/rank_15"); }
        }

        static public string rank_16
        {
            get { return ScriptLocalization.Get("Ranks/rank_16"); }
        }

        static public string rank_17
        {
            get { return ScriptLocalization.Get("Ranks/rank_17"); }
        }

        static public string rank_18
        {
            get { return ScriptLocalization.Get("Ranks/rank_18"); }
        }
    };

    /// <summary>
    /// Terms filed under "Stores/": Basic, NY1 to NY6 and NYXD1 to NYXD3. Their numbers are
    /// unpadded, and each name is used as it is in both the property and the key.
    /// </summary>
    public static class Stores
    {
        static public string Basic
        {
            get { return ScriptLocalization.Get("Stores/Basic"); }
        }

        static public string NY1
        {
            get { return ScriptLocalization.Get("Stores/NY1"); }
        }

        static public string NY2
        {
            get { return ScriptLocalization.Get("Stores/NY2"); }
        }

        static public string NY3
        {
            get { return ScriptLocalization.Get("Stores/NY3"); }
        }

        static public string NY4
        {
            get { return ScriptLocalization.Get("Stores/NY4"); }
        }

        static public string NY5
        {
            get { return ScriptLocalization.Get("Stores/NY5"); }
        }

        static public string NY6
        {
            get { return ScriptLocalization.Get("Stores/NY6"); }
        }

        /// <summary>
        /// The NYXD keys share the NY prefix with NY1 to NY6 but are separate terms; for example
        /// NYXD1 is not the same term as NY1.
        /// </summary>
        static public string NYXD1
        {
            get { return ScriptLocalization.Get("Stores/NYXD1"); }
        }

        static public string NYXD2
        {
            get { return ScriptLocalization.Get("Stores/NYXD2"); }
        }

        static public string NYXD3
        {
            get { return ScriptLocalization.Get("Stores/NYXD3"); }
        }
    };

    /// <summary>
    /// Terms filed under "SuccessChance/", numbered with two digits from chance_01 to chance_04.
    /// </summary>
    public static class SuccessChance
    {
        static public string chance_01
        {
            get { return ScriptLocalization.Get("SuccessChance/chance_01"); }
        }

        static public string chance_02
        {
            get { return ScriptLocalization.Get("SuccessChance/chance_02"); }
        }

        static public string chance_03
        {
            get { return ScriptLocalization.Get("SuccessChance/chance_03"); }
        }

        static public string chance_04
        {
            get { return ScriptLocalization.Get("SuccessChance/chance_04"); }
        }
    };

    /// <summary>
    /// Terms filed under "Survey/". The first key is spelled survery_welcome in both the property
    /// and the literal, while the others use survey_, so a key built from the common survey_ prefix
    /// would not reach it.
    /// </summary>
    public static class Survey
    {
        /// <summary>
        /// The property name and the key match letter for letter. Renaming only one of them would
        /// break the other or every caller.
        /// </summary>
        static public string survery_welcome
        {
            get { return ScriptLocalization.Get("Survey/survery_welcome"); }
        }

        static public string survey_answer
        {
            get { return ScriptLocalization.Get("Survey/survey_answer"); }
        }

        /// <summary>
        /// The text comes back from GetTermTranslation like any other term; this getter does
        /// nothing to it.
        /// </summary>
        static public string survey_link
        {
            get { return ScriptLocalization.Get("Survey/survey_link"); }
        }

        static public string survey_nothanks
        {
            get { return ScriptLocalization.Get("Survey/survey_nothanks"); }
        }

        static public string survey_sure
        {
            get { return ScriptLocalization.Get("Survey/survey_sure"); }
        }

        static public string survey_thanks
        {
            get { return ScriptLocalization.Get("Survey/survey_thanks"); }
        }
    };

    /// <summary>
    /// A top-level term with no category, so its key is just "FontSwitch" with no slash, and the
    /// property sits directly on ScriptLocalization instead of in a nested class.
    /// </summary>
    static public string FontSwitch
    {
        get { return ScriptLocalization.Get("FontSwitch"); }
    }

    /// <summary>
    /// Also a top-level key with no category; it is read as ScriptLocalization.GUISwitch.
    /// </summary>
    static public string GUISwitch
    {
        get { return ScriptLocalization.Get("GUISwitch"); }
    }

    /// <summary>
    /// The key contains a hyphen, which an identifier cannot hold, so the property uses an
    /// underscore in its place while the literal keeps "JosefinSans-Bold".
    /// </summary>
    static public string JosefinSans_Bold
    {
        get { return ScriptLocalization.Get("JosefinSans-Bold"); }
    }

    /// <summary>
    /// Same mapping as the Bold variant: "JosefinSans-SemiBold" in the key becomes
    /// JosefinSans_SemiBold as the identifier.
    /// </summary>
    static public string JosefinSans_SemiBold
    {
        get { return ScriptLocalization.Get("JosefinSans-SemiBold"); }
    }

    /// <summary>
    /// The key contains spaces and ends with one trailing space. Each space becomes an underscore
    /// in the property name, and that is where the final underscore comes from.
    /// </summary>
    static public string WHO_LOOKS_BETTER_
    {
        // The trailing space inside the literal is part of the term. Trimming it would make Get
        // look up a different key.
        get { return ScriptLocalization.Get("WHO LOOKS BETTER "); }
    }
}
}
