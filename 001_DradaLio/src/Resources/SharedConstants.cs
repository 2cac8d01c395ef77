/*
 * Holds compile-time constants shared across the app, grouped by area into nested classes:
 * navigation and dialog parameter keys, preference key formats, named indexes, embedded font
 * resource names, workout type codes, notification settings and answer codes. Callers read them as
 * SharedConstants.Name or SharedConstants.Group.Name. Nothing here holds state or runs code.
 */
namespace DradaLio.Resources {
    public static class SharedConstants
    {
        /// <summary>
        /// An int, unlike the string keys around it. Being const, its value is copied into each
        /// caller at compile time, so a change here needs every dependent assembly rebuilt.
        /// </summary>
        public const int DefaultMealRatingPageValue = 5;
        /// <summary>
        /// Both retained-params keys are view model class names written as plain strings, not
        /// produced by nameof, so renaming either view model leaves these keys as they are.
        /// </summary>
        public const string MyMealsPageViewModelRetainedParamsKey = "MyMealsPageViewModel";
        public const string MyMealsOptionsPageViewModelRetainedParamsKey = "MyMealsOptionsPageViewModel";
        public const string PreviousPageNavParamsKey = "PreviousPageNavParamsKey";
        /// <summary>
        /// The M suffix makes this a decimal, so 1.5 is held exactly. A caller that needs a double
        /// or a TimeSpan must convert it.
        /// </summary>
        public const decimal MealRatedDialogTimeout = 1.5M;
        /// <summary>
        /// These three are parameter keys, while MealRatedDialogTimeout above is a value; sender
        /// and reader must both use these constants for the entries to match.
        /// </summary>
        public const string MealRatedDialogTimeoutKey = "Timeout";
        public const string MealRatedDialogMessageKey = "Message";
        public const string MealRatedDialogIconKey = "Icon";
        public const string UnknownMemberId = "(unknown)";
        public const string PoolMealNameNavParamKey = "FoodPoolId";
        public const string MealBreakfastOrLunchNameNavParamKey = "BreakfastLunchMealInfo";
        public const string MealRatingMemberDataIndexName = "MealRating_MemberData";
        public const string MealRatingFoodRefsIndexName = "MealRating_FoodRefs";
        public const string MealRatingModifiedDatesIndexName = "MealRating_ModifiedDates";
        /// <summary>
        /// Each name joins the root namespace, the folder path and the file name with dots, the
        /// usual pattern for embedded resource names. A font file that is moved or renamed needs
        /// the matching string changed here.
        /// </summary>
        public const string FontAwesomeQualifiedFontName = "DradaLio.Resources.Fonts.FontAwesome-5-Free-Solid-900.otf";
        public const string BaseFontBoldQualifiedFontName = "DradaLio.Resources.Fonts.Lato-Bold.ttf";
        public const string BaseFontRegularQualifiedFontName = "DradaLio.Resources.Fonts.Lato-Regular.ttf";
        public const string HeadingFontBoldQualifiedFontName = "DradaLio.Resources.Fonts.Bitter-Bold.ttf";
        public const string HeadingFontRegularQualifiedFontName = "DradaLio.Resources.Fonts.Bitter-Regular.ttf";
        
        public class PreferenceKeys
        {
            /// <summary>
            /// Each key has a {0} placeholder, so it must be passed through string.Format with a
            /// value before use; using the raw constant would give the same literal key for every
            /// value.
            /// </summary>
            public const string MovementProgramStartedPreferenceKey = "HasMovementProgramStarted-{0}";
            public const string MicrowaveMovesStartedPreferenceKey = "HasMicrowaveMovesStarted-{0}";
            public const string StretchesStartedPreferenceKey = "HasStretchesStarted-{0}";
            public const string NotificationsRefreshTimeStamp = "RefreshNotifications-{0}";
        }
        
        public class WorkoutTypes
        {
            /// <summary>
            /// Upper-case codes compared as whole strings, so a code that differs only in case or
            /// spacing will not match any of these.
            /// </summary>
            public const string CustomWorkout = "CUSTOM_ACTIVITY";
            public const string MicrowaveMovesWorkout = "MICROWAVE_MOVES";
            public const string MovementProgramWorkout = "MOVEMENT_PROGRAM_WORKOUT";
            public const string StretchesWorkout = "STRETCHES";
        }
        
        public class NavParams
        {
            public const string HasModalNavigationBeenInitiated = "HasModalNavigationBeenInitiated";
            public const string NavigateToQuestions = "NavigateToQuestionsTab";
            public const string ReturnPageForQuestions = "ReturnPageForQuestion";
            public const string IsRootPage = "IsRootPage";
            public const string PageName = "PageName";
            public const string WeekNumber = "WeekNumber";
            public const string ProgramId = "ProgramId";
            public const string WorkoutId = "WorkoutId";
            public const string HeaderText = "HeaderText";
            public const string WorkoutType = "WorkoutType";
            public const string VideoUrl = "VideoUrl";
        }

        public class NotificationConstants
        {
            public const string PlayServicesDisabled = "PlayServicesDisabled";
            public const string PushNotificationApproval = "PushNotificationApproval";
            /// <summary>
            /// The constant is named Registered but its value says Saved. Code should use the
            /// constant and never retype either word.
            /// </summary>
            public const string IsNotificationTokenRegistered = "IsNotificationTokenSaved";
            public const string NotificationToken = "NotificationToken";
            public const string NotificationChannelName = "JumpStartNotifyChannel";
            public const string DebugTag = "XamarinNotify";
            public const string DefaultSubscriptionTag = "default";
        }

        public class ActiveAteAnswer
        {
            public const string EmojiPoistive = "POSITIVE_EMOJI";
            public const string EmojiNeutral = "NEUTRAL_EMOJI";
            public const string EmojiNegative = "NEGATIVE_EMOJI";
        }

        public class BackgroundJobConstants
        {
            public const string BackgroundWeekUpdater = "BackgroundWeekUpdater";
        }
    }
}
