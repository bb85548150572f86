/// <summary>
/// Holds the uint ids that the Wwise sound calls take, grouped in nested classes by kind: events,
/// state groups with their states, switch groups with their switches, game parameters, banks,
/// busses and aux busses. FieldInitScriptCommand looks up EVENTS fields by name through reflection,
/// so a Lua string such as "PLAY_BGM_FACTORY" becomes the uint held in the field of that exact
/// name. The GMAELEVEL group and its LV1 state are passed to SoundManager.GetState and SetState.
/// The classes carry only static fields, and nothing here runs on its own.
/// </summary>
public class AK
{
    /// <summary>
    /// StringToWwiseEvent resolves names with Type.GetField(string). That call matches public
    /// fields by exact, case-sensitive name, so Lua callers must use these uppercase, underscored
    /// spellings letter for letter. The result is unboxed with (uint), so it works only if every
    /// field read this way is a uint. A field of any other type here would throw
    /// InvalidCastException when its name is requested. Renaming a field breaks every Lua script
    /// that passes the old name, and nothing reports this until that call runs.
    /// </summary>
    public class EVENTS
    {
        /// <summary>
        /// The lookup reads a field's value at call time, not at registration. Each Lua call
        /// therefore yields whatever value the field holds at that moment.
        /// </summary>
        public static uint BOSS_FINISH_CUTIN_START = 87836329u;
        public static uint END_FALL_ROCK = 3949301600u;
        public static uint END_PAUSE_EFFECT = 1471625493u;
        public static uint FALL_ROCK_POWER_UP = 1564459272u;
        public static uint MUTE_TEST_BUS = 3443550234u;
        /// <summary>
        /// Lua PlayBGM and PlayWwiseEvent both accept any name in EVENTS, not just the PLAY_BGM_
        /// ones. PlayBGM sends the id to GameSound.PlayBGM, and PlayWwiseEvent sends it to
        /// SoundManager.PosEvent.
        /// </summary>
        public static uint PLAY_BGM_BOSS01 = 2962658673u;
        /// <summary>
        /// DEMO00 and DEMO01 differ only in their last digit, and so do their ids (2807486182 and
        /// 2807486183). A typo in the name from Lua can therefore still resolve, but to the other
        /// event.
        /// </summary>
        public static uint PLAY_BGM_DEMO00 = 2807486182u;
        public static uint PLAY_BGM_DEMO01 = 2807486183u;
        public static uint PLAY_BGM_FACTORY = 3049878819u;
        public static uint PLAY_BGM_MAIN_THEME = 494447282u;
        public static uint PLAY_ME_BOSS_APP_COM = 2505830110u;
        public static uint PLAY_SE_BANK_BOOT = 3149737042u;
        public static uint PLAY_SE_BANK_BOOT_FAILED = 1469068642u;
        public static uint PLAY_SE_BANK_BOOT_SUCCESS = 201195762u;
        public static uint PLAY_SE_BLOCK_BREAK = 4226673012u;
        public static uint PLAY_SE_BLOCK_COLLIDE = 2164944155u;
        public static uint PLAY_SE_BLOCK_CUT = 340562133u;
        public static uint PLAY_SE_BOSS01_DAMAGE = 967816153u;
        public static uint PLAY_SE_BOSS01_EMP = 2603532196u;
        public static uint PLAY_SE_BOSS01_FIRE_ERUPTION = 3432048089u;
        public static uint PLAY_SE_BOSS01_FIREBALL_EMIT = 1824081069u;
        public static uint PLAY_SE_BOSS01_FIREBALL_SMOKE = 2799912255u;
        public static uint PLAY_SE_BOSS01_LANDING = 485227443u;
        public static uint PLAY_SE_BOSS01_MOVE_DASH = 2112401264u;
        public static uint PLAY_SE_BOSS01_MOVE_GUARD_LARGE = 3131314567u;
        public static uint PLAY_SE_BOSS01_MOVE_GUARD_MIDDLE = 1969775573u;
        public static uint PLAY_SE_BOSS01_MOVE_JUMP = 2351107528u;
        public static uint PLAY_SE_BOSS01_MOVE_START = 2638181408u;
        public static uint PLAY_SE_BOSS01_POWER_UP = 808349183u;
        public static uint PLAY_SE_BOSS01_SWORD_BREAK_IMPUCT = 3063590502u;
        public static uint PLAY_SE_BOSS01_SWORD_BREAK_SPLASH = 1268951505u;
        public static uint PLAY_SE_BOSS01_SWORD_COOLDOWN = 3119429527u;
        public static uint PLAY_SE_BOSS01_SWORD_CORRUPT = 3554416051u;
        public static uint PLAY_SE_BOSS01_SWORD_HEATUP = 294964113u;
        public static uint PLAY_SE_BOSS01_SWORD_PILLAR_DAMAGE = 4231181464u;
        public static uint PLAY_SE_BOSS01_SWORD_PILLAR_SLASH = 215939206u;
        public static uint PLAY_SE_BOSS01_SWORD_REPULSE = 94120914u;
        public static uint PLAY_SE_BOSS01_SWORD_REVIVE = 2764425055u;
        public static uint PLAY_SE_BOSS01_SWORD_STING = 2988404959u;
        public static uint PLAY_SE_BOSS01_SWORD_SWING = 1091247942u;
        public static uint PLAY_SE_BOSS01_SWORD_THROW = 3064839228u;
        public static uint PLAY_SE_CANCEL_BUTTON = 2189034874u;
        public static uint PLAY_SE_CLOSEDOOR = 2151176071u;
        public static uint PLAY_SE_CONTAINER_BREAK = 1537282194u;
        public static uint PLAY_SE_CONTAINER_IDLE = 3798186051u;
        public static uint PLAY_SE_CRYSTAL_GET = 869250700u;
        public static uint PLAY_SE_CRYSTALDROP_BLOCK_L = 1459275285u;
        public static uint PLAY_SE_CRYSTALDROP_BLOCK_S = 1459275274u;
        public static uint PLAY_SE_CURSOR_MOVE = 2407053389u;
        public static uint PLAY_SE_DATATERMINAL = 910889533u;
        public static uint PLAY_SE_DELETE_OBJECT = 3564050998u;
        public static uint PLAY_SE_ENEMY_DAMAGE_COREPART = 1330826630u;
        public static uint PLAY_SE_ENEMY00_ATTACK01 = 4285078771u;
        public static uint PLAY_SE_ENEMY00_DEAD = 3785598576u;
        public static uint PLAY_SE_ENEMY00_DEAD_EXPLODE = 925767338u;
        public static uint PLAY_SE_ENEMY00_IDLE = 203009780u;
        public static uint PLAY_SE_ENEMY00_LANDING = 2335411559u;
        public static uint PLAY_SE_ENEMY00_MOVE = 3562392669u;
        public static uint PLAY_SE_ENEMY01_ATTACK01 = 4133914832u;
        public static uint PLAY_SE_ENEMY01_ATTACK01_EXPLODE = 3412226378u;
        public static uint PLAY_SE_ENEMY01_DEAD = 2213935175u;
        public static uint PLAY_SE_ENEMY01_DEAD_EXPLODE = 3948572129u;
        public static uint PLAY_SE_ENEMY01_GUARD = 2381405984u;
        public static uint PLAY_SE_ENEMY01_GUARDBREAK = 1754978405u;
        public static uint PLAY_SE_ENEMY01_IDLE = 3631221907u;
        public static uint PLAY_SE_ENEMY01_LANDING = 2269998998u;
        public static uint PLAY_SE_ENEMY01_MOVE = 2235912830u;
        public static uint PLAY_SE_ENEMY02_ATTACK01 = 1292228009u;
        public static uint PLAY_SE_ENEMY02_ATTACK02 = 1292228010u;
        public static uint PLAY_SE_ENEMY02_ATTACK02_EXPLODE = 4190175084u;
        public static uint PLAY_SE_ENEMY02_ATTACK03 = 1292228011u;
        public static uint PLAY_SE_ENEMY02_DEAD = 3765490598u;
        public static uint PLAY_SE_ENEMY02_DEAD_EXPLODE = 3642399224u;
        public static uint PLAY_SE_ENEMY02_GUARD = 3123621323u;
        public static uint PLAY_SE_ENEMY02_GUARDBREAK = 3962699772u;
        public static uint PLAY_SE_ENEMY02_IDLE = 2573788930u;
        public static uint PLAY_SE_ENEMY02_LANDING = 26728941u;
        public static uint PLAY_SE_ENEMY02_MOVE = 3475762579u;
        public static uint PLAY_SE_ENEMY02_TURN = 4288667601u;
        public static uint PLAY_SE_ENEMY03_BOUNCE = 4040223183u;
        public static uint PLAY_SE_ENEMY03_DEAD = 567032701u;
        public static uint PLAY_SE_ENEMY03_DEAD_EXPLODE = 2058219311u;
        public static uint PLAY_SE_ENEMY03_DROP = 1268294052u;
        public static uint PLAY_SE_ENEMY03_DYING = 2426236486u;
        public static uint PLAY_SE_ENEMY03_GUARD = 1604113146u;
        public static uint PLAY_SE_ENEMY03_GUARDBREAK = 1606780967u;
        public static uint PLAY_SE_ENEMY03_JUMP = 1043262911u;
        public static uint PLAY_SE_ENEMY03_SHELLCLOSE = 2120869813u;
        public static uint PLAY_SE_ENEMY03_SHELLOPEN = 67044447u;
        public static uint PLAY_SE_ENEMY05_ATTACK01 = 2617137604u;
        public static uint PLAY_SE_ENEMY05_ATTACK01_EXPLODE = 636625342u;
        public static uint PLAY_SE_ENEMY05_ATTACK02 = 2617137607u;
        public static uint PLAY_SE_ENEMY05_ATTACK02_BREAK = 2048851399u;
        public static uint PLAY_SE_ENEMY05_ATTACK02_EXPLODE = 2451406689u;
        public static uint PLAY_SE_ENEMY05_DEAD = 2370935651u;
        public static uint PLAY_SE_ENEMY05_DEAD_EXPLODE = 1099463293u;
        public static uint PLAY_SE_ENEMY05_GUARD = 870730228u;
        public static uint PLAY_SE_ENEMY05_GUARDBREAK = 1629015641u;
        public static uint PLAY_SE_ENEMY05_IDLE = 1127510191u;
        public static uint PLAY_SE_ENEMY05_IDLE_ARM = 2839118104u;
        public static uint PLAY_SE_ENEMY05_LANDING = 2560458730u;
        public static uint PLAY_SE_ENEMY05_MOVE = 2832440770u;
        public static uint PLAY_SE_ENEMY05_MOVE_ARM = 3237465785u;
        public static uint PLAY_SE_ENEMY06_DEAD = 1626898466u;
        public static uint PLAY_SE_ENEMY06_DEAD_EXPLODE = 3173419908u;
        public static uint PLAY_SE_ENEMY06_GUARD = 2479046943u;
        public static uint PLAY_SE_ENEMY06_GUARDBREAK = 1637069632u;
        public static uint PLAY_SE_ENEMY06_IDLE = 3135436846u;
        public static uint PLAY_SE_ENEMY06_LANDING = 735983345u;
        public static uint PLAY_SE_ENEMY06_MISSILE_BOMB_BREAK = 1556762531u;
        public static uint PLAY_SE_ENEMY06_MISSILE_BOMB_HIT = 3171263409u;
        public static uint PLAY_SE_ENEMY06_MISSILE_FLY = 2304789694u;
        public static uint PLAY_SE_ENEMY06_MISSILE_OPEN = 246080683u;
        public static uint PLAY_SE_ENEMY06_MOVE = 2005612391u;
        public static uint PLAY_SE_ENEMY06_SHOOT = 3431299389u;
        public static uint PLAY_SE_ENEMY06_TURN = 2723313069u;
        public static uint PLAY_SE_ENTERDOOR = 2252444245u;
        public static uint PLAY_SE_FALL_ROCK_M = 2646194046u;
        public static uint PLAY_SE_FALL_ROCK_S = 2646194016u;
        public static uint PLAY_SE_LIFT_STOP = 2515004521u;
        public static uint PLAY_SE_LIFT_UP = 2076562578u;
        public static uint PLAY_SE_LOCKRDOOR = 1718178930u;
        public static uint PLAY_SE_MAKE_OBJECT = 3242924859u;
        public static uint PLAY_SE_PLAYER_BLADESWING = 3004624297u;
        public static uint PLAY_SE_PLAYER_DAMAGE = 2150832178u;
        public static uint PLAY_SE_PLAYER_DEAD = 3731336123u;
        public static uint PLAY_SE_PLAYER_DRILL_CORRUPT = 1551096590u;
        public static uint PLAY_SE_PLAYER_DRILL_DIGGING = 2231143236u;
        public static uint PLAY_SE_PLAYER_DRILL_SHOOT = 1098044184u;
        public static uint PLAY_SE_PLAYER_DRILL_SPIN = 1488643531u;
        public static uint PLAY_SE_PLAYER_DRILL_STOP = 1925449887u;
        public static uint PLAY_SE_PLAYER_DUCK = 9470910u;
        public static uint PLAY_SE_PLAYER_DUCK_OFF = 473248228u;
        public static uint PLAY_SE_PLAYER_FOOTSTEP = 2281394847u;
        public static uint PLAY_SE_PLAYER_FORMLOCK = 2066268366u;
        public static uint PLAY_SE_PLAYER_JAVELIN_CORRUPT = 4289322172u;
        public static uint PLAY_SE_PLAYER_JAVELIN_HIT = 3005075852u;
        public static uint PLAY_SE_PLAYER_JAVELIN_SHOOT = 2844210138u;
        public static uint PLAY_SE_PLAYER_JUMP_LANDING = 1619543205u;
        public static uint PLAY_SE_PLAYER_JUMP_START = 2501772520u;
        public static uint PLAY_SE_PLAYER_LOCKLANDING = 551865689u;
        public static uint PLAY_SE_PLAYER_LOCKRELEASE = 1711501295u;
        public static uint PLAY_SE_PLAYER_RECALL = 2151805510u;
        public static uint PLAY_SE_PLAYER_SPECIALIDLE_01_STRETCH = 3358179276u;
        public static uint PLAY_SE_PLAYER_SPECIALIDLE_02_HAIRTOUCH = 3172338993u;
        public static uint PLAY_SE_PLAYER_SPECIALIDLE_03_BIRD = 1044870074u;
        public static uint PLAY_SE_PLAYER_STOCKATTACK = 3829779185u;
        public static uint PLAY_SE_PLAYER_STOCKATTACK_EMPTY = 3664387735u;
        public static uint PLAY_SE_PLAYER_STOCKCREATE = 855044713u;
        public static uint PLAY_SE_PLAYER_STOCKDISABLE = 3041077503u;
        public static uint PLAY_SE_PLAYER_STOCKDISABLE_LARGE = 2642525963u;
        public static uint PLAY_SE_PLAYER_STOCKDISABLE_MIDDLE = 2017875217u;
        public static uint PLAY_SE_PLAYER_STOCKDISABLE_SMALL = 2474049143u;
        public static uint PLAY_SE_PLAYER_TIMEWARP = 4256709100u;
        public static uint PLAY_SE_PORTAL_IDLE = 1517581268u;
        public static uint PLAY_SE_PORTAL_ON = 532920785u;
        public static uint PLAY_SE_PORTAL_WARP_IN = 3916525842u;
        public static uint PLAY_SE_PORTAL_WARP_OUT = 2056282477u;
        public static uint PLAY_SE_RUBBERBALL_JUMP = 3137863175u;
        public static uint PLAY_SE_RUBBERBALL_LANDING = 3197136524u;
        public static uint PLAY_SE_RUBBERFALL_FLOOD = 4010486477u;
        public static uint PLAY_SE_RUBBERFALL_TOUCH = 2501451484u;
        public static uint PLAY_SE_SAVE_FAILED = 508978586u;
        public static uint PLAY_SE_SAVE_SUCCESS = 381624570u;
        public static uint PLAY_SE_SELECT_BUTTON = 278946528u;
        public static uint PLAY_SE_SKILL_OPEN = 3307907355u;
        public static uint PLAY_SE_SWITCH_PUSH = 2138408736u;
        public static uint PLAY_SE_SYSTEMWINDOW_CLOSE = 3178395483u;
        public static uint PLAY_SE_SYSTEMWINDOW_OPEN = 3714762493u;
        public static uint PLAY_SE_TALK_BUTTON = 1387516534u;
        public static uint PLAY_SE_TALKWINDOW_CLOSE = 2374676034u;
        public static uint PLAY_SE_TALKWINDOW_OPEN = 3981947158u;
        public static uint PLAY_SE_TEST_COIN = 2859698743u;
        public static uint PLAY_SE_TEST_GLASS = 775400300u;
        public static uint PLAY_SE_TEST_JUNK = 4198759902u;
        public static uint PLAY_SE_TEST_JUNK2 = 3607667784u;
        public static uint PLAY_SE_TEST_JUNK3 = 3607667785u;
        public static uint PLAY_SE_TEST_METAL_L = 1835789480u;
        public static uint PLAY_SE_TEST_METAL_M = 1835789481u;
        public static uint PLAY_SE_TEST_METAL_S = 1835789495u;
        public static uint PLAY_SE_TEST_STONE = 3067940095u;
        public static uint PLAY_SE_TITLE_SELECT_BUTTON = 908457183u;
        public static uint PLAY_SE_UNLOCKDOOR = 3445459113u;
        public static uint PLAY_SE_USESAVEPOINT = 3465973229u;
        public static uint PLAY_SE_WIRE_CUT = 454826803u;
        public static uint PLAY_SE_WIRE_PLATFORM_DROP = 2576437464u;
        public static uint PLAY_SE_WORD_FINISH = 2828703125u;
        public static uint START_DEMO08 = 1006930779u;
        public static uint START_FALL_ROCK = 1635965151u;
        public static uint START_PAUSE_EFFECT = 3225649372u;
        /// <summary>
        /// Stopping is an event like any other, so Lua can trigger it with
        /// PlayWwiseEvent("STOP_BGM").
        /// </summary>
        public static uint STOP_BGM = 1073466678u;
        public static uint STOP_SE = 2876611876u;
        public static uint STOP_SE_BOSS01_MOVE_DASH = 858799190u;
    }

    /// <summary>
    /// Each state group pairs a GROUP id with a nested STATE class of member ids.
    /// SoundManager.SetState takes the group id first and a state id second, and GetState fills in
    /// the current state id for a group.
    /// </summary>
    public class STATES
    {
        /// <summary>
        /// FieldInitScriptCommand reads and writes this group. SetBGMLevel2 compares its current
        /// state with LV1, and SetEventFactoryBGMLevel sets it to the value that
        /// InteractiveSoundLevel.GetInteractiveSoundLevel returns for a zero-based level.
        /// </summary>
        public class GMAELEVEL
        {
            /// <summary>
            /// This id is the first argument to SoundManager.GetState and SetState. It selects this
            /// group, not any one level.
            /// </summary>
            public static uint GROUP = 2769341015u;

            public class STATE
            {
                /// <summary>
                /// SetBGMLevel2 moves the field BGM to index 1 only when GetState returns exactly
                /// this id. If the current state is any other level, SetBGMLevel2 leaves the BGM as
                /// it is.
                /// </summary>
                public static uint LV1 = 964811740u;
                /// <summary>
                /// The numbers do not rise with the level: LV2 is 964811743 but LV3 is 964811742,
                /// and LV4 is 964811737. Only equality tests are meaningful, never greater-than or
                /// less-than checks to rank levels.
                /// </summary>
                public static uint LV2 = 964811743u;
                public static uint LV3 = 964811742u;
                public static uint LV4 = 964811737u;
                public static uint LV5 = 964811736u;
                public static uint LV6 = 964811739u;
                public static uint LV7 = 964811738u;
                public static uint LV8 = 964811733u;
                public static uint LV9 = 964811732u;
            }
        }
    }

    /// <summary>
    /// Each switch group pairs a GROUP id with a nested SWITCH class. A switch id means something
    /// only together with the group id it belongs to.
    /// </summary>
    public class SWITCHES
    {
        /// <summary>
        /// L, M and S here hold the same numbers as SIZE.SWITCH L, M and S (84696435, 84696434 and
        /// 84696428). The switch id alone therefore cannot tell the two groups apart, and the right
        /// GROUP must go with it. LL and SS exist only in this group.
        /// </summary>
        public class CONTACTBOLOCKSIZE
        {
            public static uint GROUP = 594514788u;

            public class SWITCH
            {
                public static uint L = 84696435u;
                public static uint LL = 1702304869u;
                public static uint M = 84696434u;
                public static uint S = 84696428u;
                public static uint SS = 1584861559u;
            }
        }

        /// <summary>
        /// The five values are separate switch ids within this one group. Any of them is meaningful
        /// only alongside LANDMATERIAL.GROUP.
        /// </summary>
        public class LANDMATERIAL
        {
            public static uint GROUP = 3681368989u;

            public class SWITCH
            {
                public static uint M_HARD_METAL = 3158030594u;
                public static uint M_HARD_STONE = 1628097472u;
                public static uint M_METAL_STONE = 2740405904u;
                public static uint M_SAND_STONE = 2734432317u;
                public static uint M_THROUGH_METAL = 4046254164u;
            }
        }

        /// <summary>
        /// This group has two switches, NORMAL and PIECE.
        /// </summary>
        public class OBJECTTYPE
        {
            public static uint GROUP = 951044540u;

            public class SWITCH
            {
                public static uint NORMAL = 1160234136u;
                public static uint PIECE = 1910968589u;
            }
        }

        /// <summary>
        /// SIZE has only L, M and S. Code that handles CONTACTBOLOCKSIZE's LL or SS has no matching
        /// entry here.
        /// </summary>
        public class SIZE
        {
            public static uint GROUP = 603889522u;

            public class SWITCH
            {
                public static uint L = 84696435u;
                public static uint M = 84696434u;
                public static uint S = 84696428u;
            }
        }
    }

    /// <summary>
    /// Game parameter ids identify named values, such as volumes and SPEED, that are set by id.
    /// </summary>
    public class GAME_PARAMETERS
    {
        public static uint BGM_STAGE = 3337965634u;
        public static uint BGM_VOLUME = 341651998u;
        public static uint SE_VOLUME = 3295475282u;
        public static uint SPEED = 640949982u;
        public static uint SS_AIR_FEAR = 1351367891u;
        public static uint SS_AIR_FREEFALL = 3002758120u;
        public static uint SS_AIR_FURY = 1029930033u;
        public static uint SS_AIR_MONTH = 2648548617u;
        public static uint SS_AIR_PRESENCE = 3847924954u;
        public static uint SS_AIR_RPM = 822163944u;
        public static uint SS_AIR_SIZE = 3074696722u;
        public static uint SS_AIR_STORM = 3715662592u;
        public static uint SS_AIR_TIMEOFDAY = 3203397129u;
        public static uint SS_AIR_TURBULENCE = 4160247818u;
        public static uint STRENGTHLEVEL = 3681765016u;
    }

    /// <summary>
    /// Sound bank ids.
    /// </summary>
    public class BANKS
    {
        public static uint INIT = 1355168291u;
        public static uint BGM = 412724365u;
        public static uint SE = 1584861537u;
    }

    /// <summary>
    /// Bus ids. MUTE_TEST_BUS in EVENTS and TEST_SOUND_BUS here are separate ids in separate
    /// classes.
    /// </summary>
    public class BUSSES
    {
        public static uint BGM_BUS = 1697111475u;
        public static uint BGM_DUCKING_BUS = 3306905306u;
        public static uint BGM_DUCKING_BUS_S = 1075983504u;
        public static uint COLLIDE_BUS = 1808361423u;
        public static uint MASTER_AUDIO_BUS = 3803692087u;
        public static uint MASTER_SECONDARY_BUS = 805203703u;
        public static uint SE_BUS = 3776668639u;
        public static uint TEST_SOUND_BUS = 951677298u;
        public static uint VOICE_BUS = 3472939855u;
    }

    /// <summary>
    /// Aux bus ids, listed apart from BUSSES in their own class.
    /// </summary>
    public class AUX_BUSSES
    {
        public static uint MATRIX_REVERBE = 1485965266u;
        public static uint SE_DELAY = 2132266177u;
    }
}
