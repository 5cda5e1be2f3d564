//==============================================================================
//  BLAST STAR RETRO
//==============================================================================


using System;


namespace BlastStarRetro
{
    /// <summary>
    /// Runs the whole game in one WinForms window. A frame loop at a fixed rate advances the
    /// background, the player's ship, its shots and laser, and sixteen enemy slots that a script
    /// table fills row by row. Each frame is rendered into a 256x192 off-screen bitmap, and OnPaint
    /// scales that bitmap up twice. Game objects are kept as parallel arrays indexed by slot rather
    /// than as objects. Much of the timing comes from masks on the shared frame counter LoopCnt.
    /// </summary>
    public class Game : System.Windows.Forms.Form
    {
        //------------------------------------------
        //  System and Common
        //------------------------------------------
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        private static extern bool PlaySound(IntPtr pszSound, IntPtr hModule, int dwFlags);
        /// <summary>
        /// These are flag values for the winmm PlaySound call. WavPlay combines SND_ASYNC and
        /// SND_MEMORY, so its first argument points to a WAV image in memory and the call returns
        /// while the sound plays. WavPlay also adds SND_NOSTOP depending on priority.
        /// </summary>
        private const int SND_SYNC =    0x0000;
        private const int SND_ASYNC =   0x0001;
        private const int SND_MEMORY =  0x0004;
        private const int SND_LOOP =    0x0008;
        private const int SND_NOSTOP =  0x0010;
        private const int SND_NOWAIT =  0x2000;

        private const string TITLE  = "BLAST STAR RETRO";
        /// <summary>
        /// This is the logical screen size in pixels. The client area is twice this size, and
        /// OnPaint scales the bitmap up to fill it. Game objects live in the left 160 pixels, which
        /// appears as the literal 160 throughout the code. The HUD is drawn to the right of that,
        /// from x 176.
        /// </summary>
        private const int    WIDTH  = 256;
        private const int    HEIGHT = 192;
        /// <summary>
        /// This is the target frame period. Loop sleeps until 30 ms after it began, which gives
        /// about 33 frames per second as long as a frame's work fits inside that budget.
        /// </summary>
        private const int    WAIT   = 30;            //[ms]


        //------------------------------------------
        //  Resource
        //------------------------------------------
        private System.Drawing.Image[] ResPng =
            new System.Drawing.Image[PNG_MAX];
        /// <summary>
        /// Holds the raw WAV file bytes for each sound index. WavHndl pins each array, so PlaySound
        /// can keep reading it by address after the call has returned. End releases these handles.
        /// </summary>
        private byte[][] ResWav = new byte[WAV_MAX][];
        private System.Runtime.InteropServices.GCHandle[] WavHndl =
            new System.Runtime.InteropServices.GCHandle[WAV_MAX];

        /// <summary>
        /// These are indices into ResPng and match the embedded resources Png/&lt;index&gt;.png
        /// loaded in the constructor. PNG_NONE marks a hidden or empty slot in MyPng and EnePng,
        /// and the draw and hit code skips such slots.
        /// </summary>
        private const int PNG_NONE      = -1;
        private const int PNG_TXT_NUMBER =  0;      //Number
        private const int PNG_TXT_SCORE =   1;      //Score
        private const int PNG_TXT_STAGE =   2;      //Stage
        private const int PNG_TXT_SHIELD =  3;      //Shield
        private const int PNG_TXT_METER =   4;      //Meter
        private const int PNG_TXT_RETRO =   5;      //Retro
        private const int PNG_TXT_PUSH =    6;      //push key button
        private const int PNG_TXT_IGAYORI = 7;      //Invasion
        private const int PNG_TXT_CONGRA =  8;      //Congratulations
        private const int PNG_TXT_CLEAR =   9;      //Stage Clear
        private const int PNG_TXT_THANK =   10;     //Thank you for playing
        private const int PNG_TXT_PLAYING = 11;     //playing
        private const int PNG_TXT_OVER =    12;     //-GAME OVER-
        private const int PNG_PCG_STAR =    13;     //Star
        private const int PNG_PCG_PIPE =    14;     //Pipe
        private const int PNG_PCG_BEAM_0 =  15;     //Beam #1
        private const int PNG_PCG_BEAM_1 =  16;     //Beam #2
        private const int PNG_PCG_ICE =     17;     //Ice
        private const int PNG_PCG_CORE =    18;     //Core
        private const int PNG_PCG_PLANT =   19;     //Plant
        private const int PNG_PCG_FLOWER =  20;     //Flower
        private const int PNG_PCG_WALL =    21;     //Wall
        private const int PNG_PCG_BOSS1 =   22;     //BOSS  #1
        private const int PNG_PCG_BOSS3 =   23;     //BOSS  #3
        private const int PNG_PCG_BOSS4 =   24;     //BOSS  #4
        private const int PNG_PCG_BOSS5 =   25;     //BOSS  #5
        private const int PNG_PCG_BLASTER = 26;     //Blaster
        private const int PNG_PCG_TITLE =   27;     //Title
        private const int PNG_PCG_EARTH =   28;     //Earth
        /// <summary>
        /// This is the boundary between drawing layers. Images below PNG_SPR are drawn by PcgDraw
        /// underneath the text, and images at or above it are drawn by SpriteDraw on top. HitCheck
        /// also tests my objects only when their image lies from PNG_SPR to PNG_SPR_MYLASER_2, so
        /// the bomb and hit-flash images never collide.
        /// </summary>
        private const int PNG_SPR =         29;
        private const int PNG_SPR_MYSHIP =  29;     //my ship
        private const int PNG_SPR_MYSHOT =  30;     //my shot
        private const int PNG_SPR_MYLASER_0 = 31;   //my laser #1
        private const int PNG_SPR_MYLASER_1 = 32;   //my laser #2
        private const int PNG_SPR_MYLASER_2 = 33;   //my laser #3
        private const int PNG_SPR_MYBOMB =  34;     //my bomb
        private const int PNG_SPR_MYHIT =   35;     //my hit
        private const int PNG_SPR_ENESHIP1 = 36;    //enemy ship #1
        private const int PNG_SPR_ENESHIP2 = 37;    //enemy ship #2
        private const int PNG_SPR_ENESHIP3 = 38;    //enemy ship #3
        private const int PNG_SPR_ENESHIP4 = 39;    //enemy ship #4
        private const int PNG_SPR_ENESHIP5 = 40;    //enemy ship #5
        private const int PNG_SPR_ENESHIP6 = 41;    //enemy ship #6
        private const int PNG_SPR_THORN =   42;     //Thorn
        private const int PNG_SPR_POLLEN =  43;     //Pollen
        private const int PNG_SPR_SLIME =   44;     //Slime
        private const int PNG_SPR_STEEL =   45;     //Steel
        private const int PNG_SPR_BOSS2_0 = 46;     //BOSS  #2-#1
        private const int PNG_SPR_BOSS2_1 = 47;     //BOSS  #2-#2
        private const int PNG_SPR_ENESHOT = 48;     //enemy shot
        private const int PNG_SPR_ENELASER = 49;    //enemy laser
        private const int PNG_SPR_ENEBOMB = 50;     //enemy bomb
        private const int PNG_SPR_LIGHT =   51;     //Holy light
        private const int PNG_MAX =         52;

        /// <summary>
        /// These are sound indices for Wav/&lt;index&gt;.wav. Callers also pass these numbers to
        /// WavPlay as priorities. A lower number can cut off a playing sound whose recorded
        /// priority is higher.
        /// </summary>
        private const int WAV_START = 0;    //start
        private const int WAV_OVER  = 1;    //game over
        private const int WAV_JET   = 2;    //jet
        private const int WAV_DAMAGE = 3;   //damage shield
        private const int WAV_BOMB  = 4;    //bomb for enemy
        private const int WAV_BREAK = 5;    //break
        private const int WAV_HIT   = 6;    //hit for heavy enemy
        private const int WAV_BLOW  = 7;    //blow for heavy enemy
        private const int WAV_BLASTER = 8;  //blaster
        private const int WAV_BEAM  = 9;    //beam
        private const int WAV_THORN = 10;   //thorn
        private const int WAV_READY = 11;   //ready for laser
        private const int WAV_LASER = 12;   //laser
        private const int WAV_SHOT  = 13;   //shot
        private const int WAV_MAX   = 14;


        //------------------------------------------
        //  Screen
        //------------------------------------------
        private System.Drawing.Bitmap   ScrBmp;
        /// <summary>
        /// Every draw method renders onto ScrBmp through this Graphics object. OnPaint then copies
        /// the finished bitmap to the window.
        /// </summary>
        private System.Drawing.Graphics ScrGrp;
        /// <summary>
        /// Holds the priority of the last sound that PlaySound accepted. Only a successful WavPlay
        /// changes it, so it keeps its value after that sound has finished playing.
        /// </summary>
        private int WavPri;


        //------------------------------------------
        //  Controller
        //------------------------------------------
        private System.Random RandomVal;

        /// <summary>
        /// Holds the input bits. Each KEY_ON_* bit is set on a press and can be consumed, that is
        /// cleared, by game code. The matching KEY_HOLD_* bit stays set until release, so keyboard
        /// auto-repeat cannot set the KEY_ON_* bit again. During play, MyShipCtrl reads KEY_ON_FIRE
        /// as "button is down" because nothing on that path clears it.
        /// </summary>
        private int KeyFlag;
        private const int KEY_OFF       =   0;
        private const int KEY_ON_FIRE   =   1;
        private const int KEY_ON_PAUSE  =   2;
        private const int KEY_ON_SKIP   =   4;
        private const int KEY_HOLD_FIRE =   256;
        private const int KEY_HOLD_PAUSE =  512;
        private const int KEY_HOLD_SKIP =   1024;


        //------------------------------------------
        //  Parameter
        //------------------------------------------
        private int ParamScore;
        private int ParamStage;
        private int ParamShield;
        /// <summary>
        /// These are the start and cap values. ScoreAdd clamps the score at 999999 so it fits the
        /// six HUD digits. Ene005Set caps the stage at 5 and Ene006Set caps the shield at 5. The
        /// stage digit is cut from the number image at ParamStage * 8.
        /// </summary>
        private const int PARAMSCORE_INIT  = 0;
        private const int PARAMSCORE_MAX   = 999999;
        private const int PARAMSTAGE_INIT  = 1;
        private const int PARAMSTAGE_MAX   = 5;
        private const int PARAMSHIELD_INIT = 0;
        private const int PARAMSHIELD_MAX  = 5;


        //------------------------------------------
        //  Manager
        //------------------------------------------
        private int TextNo;
        /// <summary>
        /// Selects the overlay that TextDraw paints each frame. The title row, the ending and the
        /// game-over path set it, and the start key and LOOP_INIT clear it again.
        /// </summary>
        private const int TEXT_NONE     = -1;
        private const int TEXT_TITLE    =  0;
        private const int TEXT_ENDING   =  1;
        private const int TEXT_GAMEOVER =  2;

        /// <summary>
        /// These arrays describe ten background stars. BgX is the column, BgY the row, and BgPos
        /// the x offset of the 8x8 animation cell within the star image. A BgSpeed of -1 hides the
        /// stars, 0 draws them still, and 1 to 8 scroll them.
        /// </summary>
        private int[] BgX = new int[BG_MAX];
        private int[] BgY = new int[BG_MAX];
        private int[] BgPos = new int[BG_MAX];
        private int   BgSpeed;
        private const int BG_MAX = 10;
        private const int BGSPEED_OFF = -1;
        private const int BGSPEED_STOP = 0;
        private const int BGSPEED_MIN = 1;
        private const int BGSPEED_MAX = 8;

        /// <summary>
        /// These arrays hold the player's objects in slot order: the ship, three shots and three
        /// laser segments. MyPng is the image, MyPos the x offset of the frame within that image,
        /// and MySize its width. MyHit is the enemy slot that HitCheck found overlapping in the
        /// last frame, or -1.
        /// </summary>
        private int[] MyX = new int[MY_MAX];
        private int[] MyY = new int[MY_MAX];
        private int[] MyPng = new int[MY_MAX];
        private int[] MyPos = new int[MY_MAX];
        private int[] MySize = new int[MY_MAX];
        private int[] MyHit = new int[MY_MAX];
        private const int MY_SHIP =     0;
        private const int MY_SHOT_1 =   1;
        private const int MY_SHOT_2 =   2;
        private const int MY_SHOT_3 =   3;
        private const int MY_LASER_1 =  4;
        private const int MY_LASER_2 =  5;
        private const int MY_LASER_3 =  6;
        private const int MY_MAX =      7;
        /// <summary>
        /// MyShipPat is a MYSHIPPAT_* state. It may be or-ed with MYSHIPPAT_SET, which asks
        /// MyShipCtrl to run that state's entry setup once on the next frame. MyShipTmr and
        /// MyShipWork are counters whose meaning depends on the current state.
        /// </summary>
        private int MyShipPat;
        private int MyShipTmr;
        private int MyShipWork;
        private const int MYSHIPPAT_NONE =  0;
        private const int MYSHIPPAT_MOVE =  1;
        private const int MYSHIPPAT_ENTER = 2;
        private const int MYSHIPPAT_EXIT =  3;
        private const int MYSHIPPAT_BOMB =  4;
        private const int MYSHIPPAT_SET =   32768;
        /// <summary>
        /// MyLaserPat is the laser's phase, and MyLaserWay is the axis the head is currently
        /// travelling along. MyLaserX and MyLaserY give the top-left corner of the 16x16 target
        /// cell that the head steers toward.
        /// </summary>
        private int MyLaserPat;
        private int MyLaserWay;
        private int MyLaserX;
        private int MyLaserY;
        private const int MYLASERPAT_NONE =   0;
        private const int MYLASERPAT_CHARGE = 1;
        private const int MYLASERPAT_FIRE =   2;
        private const int MYLASERPAT_FINISH = 3;
        private const int MYLASERWAY_NONE = 0;
        private const int MYLASERWAY_X =    1;
        private const int MYLASERWAY_Y =    2;

        /// <summary>
        /// These parallel arrays hold the sixteen enemy slots. EnePat selects the Set/Move pair and
        /// is -1 for a free slot. EneHp counts the hits left; 0 means hits never reduce it. EnePts
        /// are the points awarded on destruction. EneHit is the my-object index that HitCheck found
        /// overlapping last frame, or -1. EneWork0 to EneWork3 are scratch values whose meaning
        /// depends on the pattern.
        /// </summary>
        private int[]  EneX    = new int[ENE_MAX];
        private int[]  EneY    = new int[ENE_MAX];
        private int[]  EnePng  = new int[ENE_MAX];
        private int[]  EnePos  = new int[ENE_MAX];
        private int[]  EneSize = new int[ENE_MAX];
        private int[]  EneHp   = new int[ENE_MAX];
        private int[]  EneAttr = new int[ENE_MAX];
        private int[]  EnePts  = new int[ENE_MAX];
        private int[]  EneWork0 = new int[ENE_MAX];
        private int[]  EneWork1 = new int[ENE_MAX];
        private int[]  EneWork2 = new int[ENE_MAX];
        private int[]  EneWork3 = new int[ENE_MAX];
        private int[]  EnePat  = new int[ENE_MAX];
        private int[]  EneHit  = new int[ENE_MAX];
        private const int ENE_MAX = 16;
        /// <summary>
        /// These are attribute bits. HIT makes the slot collide in HitCheck. ATTACK lets hits
        /// reduce EneHp and also stops my shots. SEARCH makes the slot a laser target. BIO plays
        /// the blow sound instead of the hit sound. BOSS makes the slot explode through Ene161Set
        /// instead of Ene160Set.
        /// </summary>
        private const int ENEATTR_NONE =   0;
        private const int ENEATTR_HIT =    1;
        private const int ENEATTR_ATTACK = 2;
        private const int ENEATTR_SEARCH = 4;
        private const int ENEATTR_BIO =    8;
        private const int ENEATTR_BOSS =   16;
        /// <summary>
        /// These fields hold the script cursor and shared state. EneCtrlPtr is the table row.
        /// EneCtrlNo is the next column, which is also the slot that entry receives. EneCtrlWait is
        /// the number of frames before the next column runs. EneCtrlCnt counts live claimed slots.
        /// EneCtrlWork is a counter that several patterns share and that Ene009Set clears.
        /// </summary>
        private int EneCtrlWork;
        private int EneCtrlWait;
        private int EneCtrlCnt;
        private int EneCtrlNo;
        private int EneCtrlPtr;
        /// <summary>
        /// This is the spawn script. Each row holds sixteen entries, one per enemy slot. EneCtrl
        /// dispatches a value to the matching EneNNNSet/EneNNNMove pair, and -1 matches no case, so
        /// it leaves the slot untouched. The script moves past a row only after every column has
        /// run and no claimed slot is still alive.
        /// </summary>
        private int[,] EneCtrlTbl =  {
            /*170*/
            {170, -1,  -1,  -1,  -1,  -1,  -1,  -1,  -1,  -1,   -1, -1,  -1,  -1, -1, -1 },
            /*250*/
            {250, 250,   0,   7, -1,  -1,  -1,  -1,  -1,  -1,  -1, -1,  -1,  -1, -1,  -1 },
            /*Stage1*/
            {  4, 250,   6, 250,  6, 250,   6, 250,   6, 250,  6, 250, 250, 250, 250, 250 },
            { 10, 250,  10, 250, 10, 250,  10, 250,  10, 250, 10, 250,  -1,  -1,  -1,  -1 },
            {250,  10, 250,  10,250,  10, 250,  10, 250,  10,250,  10,  -1,  -1,  -1,  -1 },
            { 10,  10,  10,  10, 10,  10,  10,  10,  10,  10, 10,  10,  -1,  -1,  -1,  -1 },
            { 11, 150,  11, 150, 11, 150,  11, 150,  11, 150, 11, 150,  11, 150, 11, 150 },
            { 13, 250,  13, 250, 13, 250,  13, 250,  13, 250, 13,  -1,  20,  21, -1,  -1 },
            { -1,  -1,   20,  21, -1, 13,  250,  13, 250,  13, 250, 13, 250, 13, 250,  13 },
            { 20,  21,   20,  21, 20,  21,  20,  21,  20,  21, 20,  21,  -1,  -1,  -1,  -1 },
            {  2, 250,  250, 250,  2, 250, 250,   2, 250, 250,  2, 250,   2, 250,  2, 250 },
            { 15, 150,  250,  -1, 15, 150, 250,  -1,  15, 150,250,  -1,  15, 150, 250,  -1 },
            { 250, -1,   15, 150,250,  -1,  15, 150, 250, -1,  15, 150, 250, -1,  15, 150 },
            {250, 250,  250, 250,250, 250, 250, 250,   -1, -1, -1,  -1, -1,  -1,  -1,  -1 },
            {100, 150,  150, 150,150, 150, 150, 150, 150, 150, 150, 150, 150, 150, 150, 150 },
            {  3, 250,   3, 250,  3, 250,   3, 250, 250,  3, 250, 250,   3, 250,250, 250 },
            {  5, 250,   6, 250,  6, 250,   6, 250,   6,250,  6, 250, 250, 250, 250, 250 },
            { 10,  10,  10,  10, 10,  10,  10,  10,  10, 10,  10, 10,  -1,  -1,  -1,  -1 },
            { 10,  10,  10,  10, 10,  10,  10,  10,  10, 10,  10, 10,  12,  12,  12,  12 },
            { 12,  12,  12,  12, 12,  12,  12,  12,  12, 12,  12, 12,  -1,  -1,  -1,  -1 },
            { 40, 150, 150, 150, -1,  40,  150, 150, 150,-1,   40, 150,150,  150,-1,  -1 },
            {  9,  30,   30, 30, 30,  30,   30,  30,  30, 30,  30,  30, 30,   -1,-1,  -1 },
            {  40,152,  -1,  -1, -1,  40,  152,  -1, -1, -1,   40, 152, -1,   -1, -1,  -1 },
            { 250, 250, 250, 250,250,250,  250,  250,-1,  -1,   -1, -1,  -1,  -1, -1,  -1 },
            { 110, 152, 111, 151, 111, 151, 112, 112, 112, 112, 112, 112, 3, -1, -1,  -1 },
            { 2,   -1,  -1,  -1,  -1,  -1,  -1,  -1,  -1, -1,  -1,  -1,  -1,-1,  -1,  -1 },
            /*Stage2*/
            {  5, 250,   6, 250,  6, 250,   6, 250,   6, 250,  6, 250, 250, 250, 250, 250 },
            { 13,  13,  13,  13, 13,  13,  13,  13,  13, 13,  13, 13,  -1,  -1,  -1,  -1 },
            { 13,  13,  13,  13, 13,  13,  13,  13,  13, 13,  13, 13,  -1,  -1,  -1,  -1 },
            { 14, 152,  14, 152, 14, 152,  14, 152,  -1, -1,  -1, -1,  -1,  -1, -1,  -1 },
            { 14, 152,  14, 152, 14, 152,  14, 152,  14, 152, 14, 152, 14, 152, 14, 152 },
            /*Ene121*/
            {121, 121, 250, 250, 250, 250,   14, 152, 14, 152, 14, 152, 14, 152,  3,  3 },
            {  9,  70,  50,  51,  50,  60,   61,  61, 61,  60, 61,  61, 61,  -1, -1, -1 },
            {120,  71,  71,  71,  71,  71,   71,  71, 71,  -1, -1,  -1, -1,  -1, -1, -1 },
            {121, 121, 250, 250, 250, 250,  250, 250,250, 250,250, 250,250, 250, 2,  2 },
            /*Stage3*/
            {  5, 250,   6, 250,  6, 250,   6, 250,   6, 250,  6, 250, 250, 250, 250, 250 },
            { 13,  13,  13,  13, 13,  13,  13,  13,  13, 13,  13, 13,  -1,  -1,  -1,  -1 },
            { 13,  13,  13,  13, 13,  13,  13,  13,  13, 13,  13, 13,  -1,  -1,  -1,  -1 },
            { 15, 150,  15, 150,250,  -1,  -1,  -1,  15,150,  15,150, 250,  -1,  -1,  -1 },
            {250,  -1,  -1,  -1, -1,  -1,  -1,  -1,  -1, -1,  -1, -1,  -1,  -1,  -1,  -1 },
            { 15, 150,  15, 150, -1,  -1,  -1,  -1,  15, 150, 15, 150, -1,  -1,  -1,  -1 },
            {  9,  -1,  80,  80, -1,  90,  90,  90,  90, 90,  90, 90,  90,  90, 90,  90 },
            {  9,  -1,  80,  80,130, 152, 130, 130, 130,130, 130,130, 130, 130,130, 130 },
            /*Stage4*/
            {  5, 250,   6, 250,  6, 250,   6, 250,   6,250,  6, 250, 250, 250, 250, 250 },
            {  9, 140,  -1,  -1, -1,  -1,  -1,  -1,  -1, -1,  -1, -1,  -1,  -1, -1,  -1 },
            {250, 250, 250, 250,250,250,  250,  250,-1,  -1,   -1, -1,  -1,  -1, -1,  -1 },
            {140, 152, 152, 152,152,152,   10, 250,  10,250,  10,250,  10,250, 10, 250 },
            {140, 152, 152, 152,152,152,  250,  10, 250, 10,  250, 10, 250, 10,250,  10 },
            {140, 152, 152, 152,152,152,   10,  10,  10, 10,   10, 10,  10, 10, 10,  10 },
            { 11, 150, 11, 140,  -1,   11, 150, 11,  11, 150, 11, 11, 150, 11, 11, 150 },
            {250, 13, 250,  13,250,  13, 250,  13,250,  13,250, 250,250, 250,250,250 },
            {140, 150, 150, 150,150,  13, 250,  13,250,  13,250,  13,250,  13,250, -1 },
            {13,  250,  13, 250, 13, 250,  13, 250, 13, 250,250, 250,250, 250,250, 250 },
            {140, 150, 150, 150,150,  -1,   13, 250, 13, 250, 13, 250, 13, 250, 13, 250 },
            {250, 250, 250, 250,250, 250,   -1,  -1,  -1, -1,  -1, -1,  -1,  -1, -1,  -1 },
            { 12, 250,  12, 250,140, 250,   12, 250,  12,250,  12,250,  12,250, 12, 250 },
            { 12,  12,  12,  12,140,  12,   12,  12,  12, 12,  12, 12,  12,  12, 12,  12 },
            {250, 250, 250, 250, -1,  -1,   -1,  -1,  -1, -1,  -1, -1,  -1,  -1, -1,  -1 },
            { 15, 150,  -1,  -1, 15, 150,   -1,  -1,  15,150,  -1, -1,  140, 141, -1,  -1 },
            { -1,  -1,   15, 150, -1, -1,   15, 150,  -1, -1,  15, 150, 140, 141, -1,  -1 },
            { 15, 150,   15, 150, 15, -1,   15,  -1,  15,150,  15, 150, 140, 141, -1,  -1 },
            { 14, 152,   14, 152, 14, 152,  14, 152,  -1, -1,  -1, -1,  -1,  -1, -1,  -1 },
            { 14, 152,   14, 152, 14, 152,  14, 152,  14, 152, 14, 152, 14, 152,140, 141 },
            {250, 250, 250, 250,250, 250,  250, 250, 250,250, 250,250, 250,250, 250,250 },
            {  8,   1, 180, 181,-1,   -1,   -1,  -1,  -1, -1,  -1, -1,  -1,  -1, -1,  -1 },
            {255,  -1,  -1,  -1, -1,  -1,   -1,  -1,  -1, -1,  -1, -1,  -1,  -1, -1,  -1 },
        };
        /// <summary>
        /// Controls whether F1 may pause the game. Table entry 7 turns pausing on and entry 8 turns
        /// it off.
        /// </summary>
        private int PauseFlag;
        private const int PAUSE_DIS = 0;
        private const int PAUSE_ENA = 1;
        /// <summary>
        /// LoopSeq is the top-level phase that Loop runs. LoopCnt is the frame counter during play
        /// and becomes a countdown in LOOP_GAMEOVER.
        /// </summary>
        private int LoopSeq;
        private int LoopCnt;
        private const int LOOP_INIT =     0;
        private const int LOOP_PLAY =     1;
        private const int LOOP_PAUSE =    2;
        private const int LOOP_GAMEOVER = 3;

        /// <summary>
        /// Gives the inset in pixels that HitCheck applies on every side of each of my object's
        /// boxes, indexed like the My arrays. The ship's box shrinks by 8, the shots' by 2 and the
        /// laser segments' by 4.
        /// </summary>
        private int[] HitPad =   { 8, 2, 2, 2, 4, 4, 4,   };

        /// <summary>
        /// These three fields carry shots between slots. A shooter's Set stores its slot in
        /// EneShotSrc, and shot entries set up after it copy that value as their source. Each frame
        /// EneCtrl clears EneShotNo. A shooter's Move sets it, with the drift in EneShotWork, to
        /// request a shot. The first free shot bound to that source that is processed later in the
        /// same pass launches and clears the request.
        /// </summary>
        private int EneShotSrc; //For a bullet shot firer
        private int EneShotNo;  //For a bullet
        private int EneShotWork;//Work for a bullet
        

    //==========================================
    //  Entry point
    //==========================================
    [STAThread]
    public static void Main()
    {
        // A named mutex keyed by the title allows only one instance to play. WaitOne(0) returns
        // immediately, so a second instance skips the game and exits.
        System.Threading.Mutex mutex =
            new System.Threading.Mutex(false, TITLE);

        if (mutex.WaitOne(0, false) == true) 
        {
            Game game = new Game();

            // The program uses its own loop instead of Application.Run. Each pass runs one game
            // frame, and Loop sleeps out the frame period. DoEvents then delivers window messages
            // such as keys and paints. Closing the window disposes the form, which ends the loop.
            game.Show();

            while (game.IsDisposed != true) 
            {
                game.Loop();
                System.Windows.Forms.Application.DoEvents();
            }

            // Unpins the WAV buffers once the window is gone.
            game.End();
        }

        // Keeps the mutex reachable up to this point, so the garbage collector cannot finalize it
        // and release the lock while the game is still running.
        GC.KeepAlive(mutex);
        mutex.Close();
    }


    //==========================================
    //  Initialize
    //==========================================
    public Game()
    {
        //Window
        this.Text = TITLE;
        // Sets up a fixed-size window at twice the logical resolution. With UserPaint,
        // AllPaintingInWmPaint and DoubleBuffer, all drawing happens in OnPaint with no separate
        // background erase, which avoids flicker.
        MaximizeBox = false;
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        ClientSize = new System.Drawing.Size(WIDTH * 2, HEIGHT * 2);
        this.BackColor = System.Drawing.Color.Black;
        this.SetStyle(
            System.Windows.Forms.ControlStyles.UserPaint |
            System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
            System.Windows.Forms.ControlStyles.DoubleBuffer,
            true
        );

        //Screen
        ScrBmp = new System.Drawing.Bitmap(WIDTH, HEIGHT);
        // Creates the one Graphics object that all draw methods use. It stays open for the life of
        // the form.
        ScrGrp = System.Drawing.Graphics.FromImage(ScrBmp);

        //Load resource
        System.Reflection.Assembly asmModule =
            System.Reflection.Assembly.GetExecutingAssembly();
        // Loads the window icon from the same embedded resources as the images and sounds.
        this.Icon =
            new System.Drawing.Icon(
                asmModule.GetManifestResourceStream(
                    "Ico/0.ico"
                )
            );
        // Resource names are the index numbers themselves. The PNG_* constants must therefore
        // match the embedded file names exactly, and PNG_MAX must equal the number of images.
        for (int i = 0; i < PNG_MAX; i++) {
            ResPng[i] =
                new System.Drawing.Bitmap(
                    asmModule.GetManifestResourceStream(
                        "Png/" + i + ".png"
                    )
                );
        }
        for (int i = 0; i < WAV_MAX; i++) 
        {
            System.IO.Stream s =
                asmModule.GetManifestResourceStream(
                    "Wav/" + i + ".wav"
                );
            // Copies the whole WAV file into memory and pins it, so its address stays fixed. This
            // matters because PlaySound with SND_MEMORY keeps reading from that address after
            // WavPlay has returned.
            ResWav[i] = new byte[s.Length];
            s.Read(ResWav[i], 0, ResWav[i].Length);
            WavHndl[i] = System.Runtime.InteropServices.GCHandle.Alloc(
                ResWav[i],
                System.Runtime.InteropServices.GCHandleType.Pinned
            );
            s.Close();
        }

        // Seeds the generator from the tick count, so each run produces different enemy positions
        // and drifts.
        RandomVal = new System.Random(Environment.TickCount);

        KeyFlag = KEY_OFF;

        // Sets the score and stage for the first run only. Later rounds keep them until the title
        // screen's Ene170Move resets the score, and also resets the stage when fire is used.
        ParamScore = PARAMSCORE_INIT;
        ParamStage = PARAMSTAGE_INIT;
        ParamShield = PARAMSHIELD_INIT;

        //Game start
        LoopSeq = LOOP_INIT;
    }


    //==========================================
    //  Main loop
    //==========================================
    private void Loop()
    {
        int LoopBegTmr;
        // Takes the deadline before doing any work, so the sleep at the end pads the whole frame
        // to WAIT ms.
        LoopBegTmr = Environment.TickCount + WAIT;

        // The phase checks are separate ifs rather than else-ifs. LOOP_INIT therefore falls
        // straight into the first play frame in the same call. It resets the objects, the shield
        // and the script, but keeps the score and stage.
        if (LoopSeq == LOOP_INIT) {
            BgInit();
            MyInit();
            EneInit();
            // The shield starts empty each round. The script's stage-start rows refill it with
            // Ene006Set entries.
            ParamShield = PARAMSHIELD_INIT;
            TextNo = TEXT_NONE;
            PauseFlag = PAUSE_DIS;
            LoopSeq = LOOP_PLAY;
            LoopCnt = 0;
        }
        if (LoopSeq == LOOP_PLAY) {
            // A pause press consumes this frame even when pausing is disabled. The bit is cleared
            // first, so the LOOP_PAUSE check below, which runs in this same call, does not see it
            // and immediately unpause.
            if ((KeyFlag & KEY_ON_PAUSE) != KEY_OFF) {
                KeyFlag &= ~KEY_ON_PAUSE;
                if (PauseFlag == PAUSE_ENA) {
                    this.Text = TITLE + "  [PAUSE]";
                    LoopSeq = LOOP_PAUSE;
                }
            } else {
                // The frame counter wraps at 65536. Patterns time themselves with masks on it; for
                // example, (LoopCnt & 7) == 0 is true on every eighth frame.
                LoopCnt++;
                LoopCnt &= 0xFFFF;
                // The order of these calls matters. The controllers act on the MyHit and EneHit
                // values that HitCheck stored in the previous frame. EneCtrl runs after the player
                // code, so enemies see the ship's new position. Drawing goes back to front: HUD,
                // background layer, text, then sprites. Refresh repaints at once through OnPaint.
                BgCtrl();
                MyShipCtrl();
                MyShotCtrl();
                MyLaserCtrl();
                EneCtrl();
                HitCheck();
                ScreenDraw();
                PcgDraw();
                TextDraw();
                SpriteDraw();
                Refresh();
            }
        }
        if (LoopSeq == LOOP_PAUSE) {
            if ((KeyFlag & KEY_ON_PAUSE) != KEY_OFF) {
                KeyFlag &= ~KEY_ON_PAUSE;
                this.Text = TITLE;
                LoopSeq = LOOP_PLAY;
            }
        }
        // This is the game-over or ending hold. Nothing is redrawn, so the last frame stays on
        // screen while LoopCnt counts down: 266 frames (about 8 s) or 333 frames (about 10 s).
        // After that the round restarts at the title row.
        if (LoopSeq == LOOP_GAMEOVER) {
            if (LoopCnt > 0) {
                LoopCnt--;
            } else {
                LoopSeq = LOOP_INIT;
            }
        }

        // Sleeps in 1 ms steps until the deadline. If the frame already overran, it still sleeps
        // once before returning.
        do { 
            System.Threading.Thread.Sleep(1);
        } while(Environment.TickCount < LoopBegTmr);
    }


    //==========================================
    //  End
    //==========================================
    private void End()
    {
        // Releases each pin taken in the constructor. After this, the byte arrays may move and
        // PlaySound must no longer be given their addresses.
        for (int i = 0; i < WAV_MAX; i++) {
            WavHndl[i].Free();
        }
    }


    //==========================================
    //  Key event
    //==========================================
    protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
    {
        base.OnKeyDown(e);
        switch (e.KeyCode)
        {
            case System.Windows.Forms.Keys.Space:
                // Space, F1 and F5 set their KEY_ON_* bit only on the first KeyDown of a press.
                // Auto-repeat KeyDowns find the KEY_HOLD_* bit already set and do nothing, so a
                // consumed press is not re-armed until the key goes up.
                if ((KeyFlag & KEY_HOLD_FIRE) == KEY_OFF) {
                    KeyFlag |= ( KEY_ON_FIRE | KEY_HOLD_FIRE);
                }
                break;
            case System.Windows.Forms.Keys.F1:
                if ((KeyFlag & KEY_HOLD_PAUSE) == KEY_OFF) {
                    KeyFlag |= ( KEY_ON_PAUSE | KEY_HOLD_PAUSE);
                }
                break;
            case System.Windows.Forms.Keys.F5:
                if ((KeyFlag & KEY_HOLD_SKIP) == KEY_OFF) {
                    KeyFlag |= ( KEY_ON_SKIP | KEY_HOLD_SKIP);
                }
                break;
        }
    }

    protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
    {
        base.OnKeyUp(e);
        switch (e.KeyCode)
        {
            case System.Windows.Forms.Keys.Space:
                // Release clears both bits, whether or not the press was ever consumed.
                KeyFlag &= ~(KEY_ON_FIRE | KEY_HOLD_FIRE);
                break;
            case System.Windows.Forms.Keys.F1:
                KeyFlag &= ~(KEY_ON_PAUSE | KEY_HOLD_PAUSE);
                break;
            case System.Windows.Forms.Keys.F5:
                KeyFlag &= ~(KEY_ON_SKIP | KEY_HOLD_SKIP);
                break;
        }
    }


    //==========================================
    //  Mouse event
    //==========================================
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
        base.OnMouseDown(e);
        // Any mouse button acts exactly like Space, including the hold bit that stops repeats.
        if ((KeyFlag & KEY_HOLD_FIRE) == KEY_OFF) {
            KeyFlag |= (KEY_ON_FIRE | KEY_HOLD_FIRE);
        }
    }

    protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
        base.OnMouseUp(e);
        // Releasing any button clears fire, even if Space is still held down.
        KeyFlag &= ~(KEY_ON_FIRE | KEY_HOLD_FIRE);
    }


    //==========================================
    //  Draw
    //==========================================
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        base.OnPaint(e);

        // Nearest-neighbour scaling keeps the 2x upscale of ScrBmp pixel-sharp instead of blurred.
        e.Graphics.InterpolationMode = 
            System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
        e.Graphics.DrawImage(ScrBmp, 0, 0, WIDTH * 2, HEIGHT * 2);
    }


    //==========================================
    //  Screen
    //==========================================
    private void ScreenDraw()
    {
        //Background color
        ScrGrp.FillRectangle(
            System.Drawing.Brushes.Black,
            0, 0, WIDTH, HEIGHT
        );

        //Score
        ScrGrp.DrawImage(
            ResPng[PNG_TXT_SCORE], 176, 16, 8 * 5, 8
        );
        // Draws six digits from right to left. Each pass takes the last decimal digit, copies that
        // 8-pixel cell from the number image (digit d sits at x d*8), and divides the value by
        // ten. For a score of 1234, the cells at x 232, 224, 216 and 208 show 4, 3, 2 and 1, and
        // the cells at 200 and 192 show 0.
        int tmpScore = ParamScore;
        for (int c = 0; c < 6; c++) {
            ScrGrp.DrawImage(
                ResPng[PNG_TXT_NUMBER],
                (29 - c) * 8,
                24,
                new System.Drawing.Rectangle(
                    (tmpScore % 10) * 8,
                    0,
                    8, 8
                ),
                System.Drawing.GraphicsUnit.Pixel
            );
            tmpScore /= 10;
        }

        //Stage
        ScrGrp.DrawImage(
            ResPng[PNG_TXT_STAGE], 176, 48, 8 * 5, 8
        );
        // Shows a single digit, which works because ParamStage stays within 1 to 5.
        ScrGrp.DrawImage(
            ResPng[PNG_TXT_NUMBER],
            232, 
            56,
            new System.Drawing.Rectangle(
                ParamStage * 8,
                0,
                8, 8
            ),
            System.Drawing.GraphicsUnit.Pixel
        );

        //Shield
        ScrGrp.DrawImage(
            ResPng[PNG_TXT_SHIELD], 176, 160, 8 * 6, 8
        );
        // Draws the shield meter. First the cells from x 40 to 79 of the meter image are drawn as
        // a 40-pixel backdrop. Then the left ParamShield*8 pixels, taken from x 0, are drawn over
        // it. A shield of 3 overwrites the first 24 pixels, and the maximum of 5 covers all 40.
        ScrGrp.DrawImage(
            ResPng[PNG_TXT_METER],
            200,
            168,
            new System.Drawing.Rectangle(
                8 * 5, 0, 8 * 5, 8
            ),
            System.Drawing.GraphicsUnit.Pixel
        );
        ScrGrp.DrawImage(
            ResPng[PNG_TXT_METER],
            200,
            168,
            new System.Drawing.Rectangle(0, 0, ParamShield * 8, 8),
            System.Drawing.GraphicsUnit.Pixel
        );
    }


    //==========================================
    //  Text
    //==========================================
    private void TextDraw()
    {
        // TEXT_NONE matches no case, so nothing is drawn.
        switch (TextNo)
        {
            case TEXT_TITLE:
                ScrGrp.DrawImage(
                    ResPng[PNG_TXT_RETRO],
                    120, 72, 8 * 5, 8
                );
                // Bit 4 of LoopCnt makes the prompt blink: it is shown for 16 frames, then hidden
                // for 16.
                if ((LoopCnt & 0x10) == 0) {
                    ScrGrp.DrawImage(
                        ResPng[PNG_TXT_PUSH],
                        24, 136, 112, 8
                    );
                }
                ScrGrp.DrawImage(
                    ResPng[PNG_TXT_IGAYORI],
                    32, 176, 8 * 12, 8
                );
                break;
            case TEXT_ENDING:
                ScrGrp.DrawImage(
                    ResPng[PNG_TXT_CONGRA],
                    16, 32, 128, 8
                );
                ScrGrp.DrawImage(
                    ResPng[PNG_TXT_CLEAR],
                    16, 48, 120, 8
                );
                ScrGrp.DrawImage(
                    ResPng[PNG_TXT_THANK],
                    16, 136, 72, 8
                );
                ScrGrp.DrawImage(
                    ResPng[PNG_TXT_PLAYING],
                    56, 152, 88, 8
                );
                break;
            case TEXT_GAMEOVER:
                ScrGrp.DrawImage(
                    ResPng[PNG_TXT_OVER],
                    40, 88, 80, 8
                );
                break;
        }
    }


    //==========================================
    //  PCG
    //==========================================
    private void PcgDraw()
    {
        int i;
        // Stars are drawn when BgSpeed is 0 (frozen) or more. They are hidden only at BGSPEED_OFF.
        if (BgSpeed >= BGSPEED_STOP) {
            i = BG_MAX - 1;
            while (i >= 0) {
                ScrGrp.DrawImage(
                    ResPng[PNG_PCG_STAR], BgX[i], BgY[i],
                    new System.Drawing.Rectangle(
                        BgPos[i], 0, 8, 8
                    ),
                    System.Drawing.GraphicsUnit.Pixel
                );
                i--;
            }
        }
        // Draws enemy slots whose image index is below PNG_SPR here, underneath the text. Slots
        // are walked from 15 down to 0, so a lower slot is painted later and ends up on top. The
        // source rectangle picks a section of the image: EnePos is its x offset, EneSize its
        // width, and the full image height is used.
        i = ENE_MAX - 1;
        while (i >= 0) {
            if ((EnePng[i] != PNG_NONE) && (EnePng[i] < PNG_SPR)) {
                ScrGrp.DrawImage(
                    ResPng[EnePng[i]], EneX[i], EneY[i],
                    new System.Drawing.Rectangle(
                        EnePos[i], 0, EneSize[i], ResPng[EnePng[i]].Height
                    ),
                    System.Drawing.GraphicsUnit.Pixel
                );
            }
            i--;
        }
    }


    //==========================================
    //  Sprite
    //==========================================
    private void SpriteDraw()
    {
        int i;
        // Draws sprite-layer enemies first and then my objects, so the ship, shots and laser cover
        // enemies. Both groups are drawn one pixel lower than their stored Y.
        i = ENE_MAX - 1;
        while (i >= 0) {
            if ((EnePng[i] != PNG_NONE) && (EnePng[i] >= PNG_SPR)) {
                ScrGrp.DrawImage(
                    ResPng[EnePng[i]], EneX[i], EneY[i] + 1, 
                    new System.Drawing.Rectangle(
                        EnePos[i], 0, EneSize[i], ResPng[EnePng[i]].Height
                    ),
                    System.Drawing.GraphicsUnit.Pixel
                );
            }
            i--;
        }
        i = MY_MAX - 1;
        while (i >= 0) {
            if ((MyPng[i] != PNG_NONE)) {
                ScrGrp.DrawImage(
                    ResPng[MyPng[i]], MyX[i], MyY[i] + 1, 
                    new System.Drawing.Rectangle(
                        MyPos[i], 0, MySize[i], ResPng[MyPng[i]].Height
                    ),
                    System.Drawing.GraphicsUnit.Pixel
                );
            }
            i--;
        }
    }


    //==========================================
    //  Sound
    //==========================================
    private void WavPlay(int no, int pri)
    {
        // Arbitrates sounds by priority number. When pri is larger than the priority of the last
        // accepted sound, SND_NOSTOP makes PlaySound refuse while a sound is still playing. When
        // pri is equal or smaller, the new sound cuts off the current one. For example, after a
        // damage sound (3), a shot request (13) plays only once the damage sound has ended, while
        // a damage request made after a shot replaces the shot sound at once.
        int flags = SND_ASYNC | SND_MEMORY;

        if (pri > WavPri) {
            flags |= SND_NOSTOP;
        }
        // WavPri changes only when PlaySound reports success, so a refused request leaves the
        // older priority in force.
        if (PlaySound(WavHndl[no].AddrOfPinnedObject(),
                    IntPtr.Zero, flags) == true) {
            WavPri = pri;
        }
    }


    //==========================================
    //  Random number
    //==========================================
    private int RandomGet(int low, int high)
    {
        // The range is inclusive because Random.Next(n) returns 0 to n-1. RandomGet(-4, 4) calls
        // Next(9) and returns a value from -4 to 4.
        return (RandomVal.Next((high - low + 1)) + low);
    }


    //==========================================
    //  Background controller
    //==========================================
    private void BgInit()
    {
        // Spreads the stars over columns 0, 16, ..., 144. Bit 1 of the index alternates pairs
        // between the upper half (rows 0 to 88) and the lower half (96 to 184): slots 0 and 1 go
        // up, 2 and 3 go down, and so on. Each star starts on a random one of its eight animation
        // cells.
        for(int i = 0; i < BG_MAX; i++) {
            if ((i & 0x02) == 0) {
                BgY[i] = RandomGet(0, 11) * 8;
            } else {
                BgY[i] = RandomGet(12, 23) * 8;
            }
            BgX[i] = (i * 2) * 8;
            BgPos[i] = RandomGet(0, 7) * 8;
        }
        BgSpeed = BGSPEED_MIN;
    }

    private void BgCtrl()
    {
        if (BgSpeed >= BGSPEED_MIN) {
            for (int i = 0; i < BG_MAX; i++) {
                // Each frame moves a star's cell offset forward by BgSpeed cells, plus one more
                // cell for odd stars. When it passes the 64-pixel strip, it wraps and the star
                // steps down one 8-pixel row, returning to the top once it goes below HEIGHT. At
                // speed 1, an even star moves down 8 px every 8 frames and an odd star every 4
                // frames.
                BgPos[i] += ((i % 2) + BgSpeed) * 8;
                if (BgPos[i] >= (8 * 8)) {
                    BgPos[i] -= (8 * 8);
                    BgY[i] += 8;
                    if (BgY[i] >= HEIGHT) {
                        BgY[i] = 0;
                    }
                }
            }
        }
    }


    //==========================================
    //  My controller
    //==========================================
    private void MyInit()
    {
        // MyHit -1 means nothing overlaps. Every object is hidden, and the state below keeps the
        // ship hidden until the script's Ene000Set brings it in.
        for (int i = 0; i < MY_MAX; i++) {
            MyX[i] = 0;
            MyY[i] = 0;
            MyPng[i] = PNG_NONE;
            MyPos[i] = 0;
            MySize[i] = 0;
            MyHit[i] = -1;
        }
        // The SET bit makes the next MyShipCtrl run the NONE entry, which hides the ship and
        // clears its timer.
        MyShipPat = MYSHIPPAT_SET | MYSHIPPAT_NONE;
        MyShipTmr = 0;
        MyShipWork = 0;
        MyLaserPat = MYLASERPAT_NONE;
        MyLaserWay = MYLASERWAY_NONE;
        MyLaserX = 0;
        MyLaserY = 0;
    }

    private void MyShipCtrl()
    {
        // Entry setup runs once per state change. The SET bit is removed first, so the switch
        // below sees the plain state, and the per-frame step for that state runs in this same
        // call.
        if ((MyShipPat & MYSHIPPAT_SET) != 0) {
            MyShipPat &= ~MYSHIPPAT_SET;
            switch (MyShipPat)
            {
                case MYSHIPPAT_NONE:
                    MyPng[MY_SHIP] = PNG_NONE;
                    MyShipTmr = 0;
                    break;
                // Places the ship on its row, 24 px above the bottom, and clears both the hold
                // timer and the damage blink.
                case MYSHIPPAT_MOVE:
                    MyY[MY_SHIP] = HEIGHT - 24;
                    MyShipTmr = 0;
                    MyShipWork = 0;
                    break;
                // The ship enters from just below the screen, centred in the 160-pixel field at x
                // 72. The 16-frame timer keeps it in ENTER after it has reached its row.
                case MYSHIPPAT_ENTER:
                    MyX[MY_SHIP] = (160 - 16) / 2;
                    MyY[MY_SHIP] = HEIGHT;
                    MyPng[MY_SHIP] = PNG_SPR_MYSHIP;
                    MyPos[MY_SHIP] = 0;
                    MySize[MY_SHIP] = 16;
                    MyShipTmr = 16;
                    break;
                // Here MyShipWork is the climb speed and starts at 0, so the ship waits in place
                // until Ene181Move gives it speed 8.
                case MYSHIPPAT_EXIT:
                    MyPos[MY_SHIP] = 0;
                    MyShipTmr = 0;
                    MyShipWork = 0;
                    break;
                // Setting MyShipWork to 5 repeats the 4-cell explosion five more times before game
                // over. The damage sound has priority 3, so it cuts off most other sounds.
                case MYSHIPPAT_BOMB:
                    MyPng[MY_SHIP] = PNG_SPR_MYBOMB;
                    MyPos[MY_SHIP] = 0;
                    MySize[MY_SHIP] = 16;
                    MyShipTmr = 0;
                    MyShipWork = 5;
                    WavPlay(WAV_DAMAGE, WAV_DAMAGE);
                    break;
            }
        }
        switch(MyShipPat)
        {
            case MYSHIPPAT_NONE:
                break;
            case MYSHIPPAT_MOVE:
                MyPos[MY_SHIP] = 0;
                // Steering uses one button. While fire is down the ship slides right 3 px per
                // frame, otherwise it slides left, clamped to x 0..144. MyShipTmr counts held
                // frames up to 32 and released frames down to -32, restarting from 0 when the
                // direction changes. A count of 16 or more selects cell 16, and -16 or less
                // selects cell 32. A count of exactly 32 also arms the laser in MyLaserCtrl.
                if ((KeyFlag & KEY_ON_FIRE) != KEY_OFF) {
                    MyX[MY_SHIP] += 3;
                    if (MyX[MY_SHIP] > (160 - 16)) {
                        MyX[MY_SHIP] = 160 - 16;
                    }
                    if (MyShipTmr < 0) {
                        MyShipTmr = 0;
                    }
                    if (MyShipTmr < 32) {
                        MyShipTmr++;
                    }
                    if (MyShipTmr >= 16) {
                        MyPos[MY_SHIP] = 16;
                    }
                } else {
                    MyX[MY_SHIP] -= 3;
                    if (MyX[MY_SHIP] < 0) {
                        MyX[MY_SHIP] = 0;
                    }
                    if (MyShipTmr > 0) {
                        MyShipTmr = 0;
                    }
                    if (MyShipTmr > -32) {
                        MyShipTmr--;
                    }
                    if (MyShipTmr <= -16) {
                        MyPos[MY_SHIP] = 32;
                    }
                }
                // After a shield hit, MyShipWork gives 16 frames of grace. During these frames
                // MyHit is ignored, and even counts show cell 48, so the ship blinks. Outside the
                // grace period, any overlap from the last HitCheck costs one shield point; with no
                // shield left, it starts the explosion instead.
                if (MyShipWork > 0) {
                    MyShipWork--;
                    if((MyShipWork % 2) == 0) {
                        MyPos[MY_SHIP] = 48;
                    }
                } else {
                    if (MyHit[MY_SHIP] != -1) {
                        if (ParamShield > 0) {
                            ParamShield--;
                            MyShipWork = 16;
                            WavPlay(WAV_DAMAGE, WAV_DAMAGE);
                        } else {
                            MyShipPat = MYSHIPPAT_SET | MYSHIPPAT_BOMB;
                        }
                    }
                }
                break;
            case MYSHIPPAT_ENTER:
                // The ship rises 2 px per frame from y 192 to its row at y 168, which takes 12
                // frames, while the 16-frame timer runs down. The frame after the timer reaches 0
                // switches to MOVE.
                MyY[MY_SHIP] -= 2;
                if (MyY[MY_SHIP] < HEIGHT - 24) {
                    MyY[MY_SHIP] = HEIGHT - 24;
                }
                if (MyShipTmr > 0) {
                    MyShipTmr--;
                } else {
                    MyShipPat = MYSHIPPAT_SET | MYSHIPPAT_MOVE;
                }
                break;
            case MYSHIPPAT_EXIT:
                // Once the ship is above the top edge, the state becomes plain SET, which means
                // NONE with its entry pending. That hides the ship and tells Ene181Move that the
                // exit has finished.
                MyY[MY_SHIP] -= MyShipWork;
                if (MyY[MY_SHIP] < 0) {
                    MyShipPat = MYSHIPPAT_SET;
                }
                break;
            case MYSHIPPAT_BOMB:
                // On every second frame the explosion advances one 16-pixel cell. After cell 48 it
                // starts over while MyShipWork lasts, giving six passes of 4 cells, about 48
                // frames in total. Then the ship is hidden and the game-over hold starts with 266
                // frames.
                if ((LoopCnt & 1) == 0) {
                    if (MyPos[MY_SHIP] < 48) {
                        MyPos[MY_SHIP] += 16;
                    } else {
                        if (MyShipWork > 0) {
                            MyShipWork--;
                            MyPos[MY_SHIP] = 0;
                        } else {
                            MyPng[MY_SHIP] = PNG_NONE;
                            TextNo = TEXT_GAMEOVER;
                            LoopSeq = LOOP_GAMEOVER;
                            LoopCnt = 266;
                            WavPlay(WAV_OVER, WAV_OVER);
                        }
                    }
                }
                break;
        }
    }

    private void MyShotCtrl()
    {
        int i;

        // Launches at most one shot per call, and only on every fourth frame. The ship must be in
        // MOVE, fire must not have been held for 16 frames, and no laser may be active. The shot
        // takes the first free shot slot. Shots therefore stream out while the button is up and
        // during the first 15 frames of a hold.
        i = MY_SHOT_1;
        while (i <= MY_SHOT_3)
        {
            // MyShipPat must equal MOVE exactly. A pending SET bit, such as a BOMB request made
            // earlier in this frame, also stops new shots.
            if (MyShipPat != MYSHIPPAT_MOVE) {
                break;
            }
            if (!(MyShipTmr < 16)) {
                break;
            }
            if (MyLaserPat != MYLASERPAT_NONE) {
                break;
            }
            if ((LoopCnt % 4) != 0) {
                break;
            }
            if (MyPng[i] == PNG_NONE) {
                MyX[i] = MyX[MY_SHIP];
                MyY[i] = MyY[MY_SHIP];
                MyPng[i] = PNG_SPR_MYSHOT;
                MyPos[i] = 0;
                MySize[i] = 16;
                WavPlay(WAV_SHOT, WAV_SHOT);
                break;
            }
            i++;
        }

        i = MY_SHOT_1;
        while (i <= MY_SHOT_3)
        {
            if (MyPng[i] == PNG_NONE) {
                ;
            } else if (MyPng[i] == PNG_SPR_MYSHOT) {
                // A shot that meets an enemy able to take damage either turns into the hit-flash
                // image or disappears. It becomes the flash when the enemy will survive the
                // decrement EneCtrl applies later this frame (EneHp above 1). It disappears
                // otherwise, including against indestructible slots with EneHp 0. Enemies without
                // ENEATTR_ATTACK let shots pass through.
                if ((MyHit[i] != -1)  && 
                            ((EneAttr[MyHit[i]] & ENEATTR_ATTACK) != 0)) {
                    if (EneHp[MyHit[i]] > 1) {
                        MyPng[i] = PNG_SPR_MYHIT;
                        MyPos[i] = 0;
                        MySize[i] = 16;
                    } else {
                        MyPng[i] = PNG_NONE;
                    }
                }
                // Shots climb 8 px per frame. The hit flash keeps climbing with them for its one
                // frame and is removed by the final else on the next call.
                MyY[i] -= 8;
                if (MyY[i] < 0) {
                    MyPng[i] = PNG_NONE;
                }
            } else {
                MyPng[i] = PNG_NONE;
            }
            i++;
        }
    }

    private void MyLaserCtrl()
    {
        int i;
        int png;

        // Computes one animation cell shared by all segments. (LoopCnt / 2) % 3 steps through
        // offsets 0, 16 and 32, changing every two frames. For example, at LoopCnt 9 the value is
        // 4 % 3 = 1, which gives offset 16.
        png = (((LoopCnt / 2) % 3) * 16);
        switch (MyLaserPat)
        {
            case MYLASERPAT_NONE:
                // Holding fire for 32 frames, so that MyShipTmr reaches 32, starts charging. The
                // ready sound is queued with the laser's priority rather than its own.
                if (MyShipTmr == 32) {
                    MyLaserPat = MYLASERPAT_CHARGE;
                    WavPlay(WAV_READY, WAV_LASER);
                }
                break;
            case MYLASERPAT_CHARGE:
                // While charging, all three segments sit stacked 8 px above the ship and follow
                // it. The animation runs, but HitCheck already treats the segments as laser
                // objects.
                i = MY_LASER_3;
                while (i >= MY_LASER_1)
                {
                    MyX[i] = MyX[MY_SHIP];
                    MyY[i] = MyY[MY_SHIP] - 8;
                    MyPng[i] = PNG_SPR_MYLASER_0;
                    MyPos[i] = png;
                    MySize[i] = 16;
                    i--;
                }
                // Releasing fire drops MyShipTmr below 32, which fires the laser. The head's own
                // position becomes the first target, so on the next frame the head counts as
                // arrived and chooses an enemy immediately.
                if (MyShipTmr != 32) {
                    MyLaserPat = MYLASERPAT_FIRE;
                    MyLaserWay = MYLASERWAY_Y;
                    MyLaserX = MyX[MY_LASER_1];
                    MyLaserY = MyY[MY_LASER_1];
                    WavPlay(WAV_LASER, WAV_LASER);
                }
                break;
            case MYLASERPAT_FIRE:
                // The two tail segments take the position and image that the segment ahead had
                // last frame. This forms a trail of up to three 16-pixel steps.
                i = MY_LASER_3;
                while (i >= (MY_LASER_1 + 1))
                {
                    MyX[i] = MyX[i - 1];
                    MyY[i] = MyY[i - 1];
                    MyPng[i] = MyPng[i - 1];
                    MyPos[i] = png;
                    i--;
                }
                MyPng[MY_LASER_1] = PNG_SPR_MYLASER_0;
                MyPos[MY_LASER_1] = png;
                // The head counts as arrived when it overlaps the 16-pixel target cell, with a
                // 4-pixel margin, along the current axis. That is a window of 23 positions, so a
                // 16-pixel step cannot jump over it. For example, travelling on Y with target y
                // 160, a head at 160 gives 172 > 160 and 164 < 176, so it has arrived.
                if (((MyLaserWay == MYLASERWAY_X) && 
                             ((MyX[MY_LASER_1] + 16 - 4) > MyLaserX) && 
                             ((MyX[MY_LASER_1] + 4) < (MyLaserX + 16))) ||
                            ((MyLaserWay == MYLASERWAY_Y) && 
                             ((MyY[MY_LASER_1] + 16 - 4) > MyLaserY) && 
                             ((MyY[MY_LASER_1] + 4) < (MyLaserY + 16)))) {
                    // Picks the next target: the lowest-numbered slot that is visible, searchable,
                    // fully inside x 0..160 and not below the head. If one is found, the head
                    // turns to the other axis and aims at that enemy's centre, (x + width/2 - 8, y
                    // + height/2 - 8). If none is found, no axis is set and the target moves above
                    // the screen, which leaves the head climbing.
                    i = 0;
                    while (i < ENE_MAX) {
                        if (EnePng[i] == PNG_NONE) {
                            ;
                        } else if ((EneAttr[i] & ENEATTR_SEARCH) == 0) {
                            ;
                        } else if (EneX[i] < 0) {
                            ;
                        } else if (EneX[i] + EneSize[i] > 160) {
                            ;
                        } else if (EneY[i] > MyY[MY_LASER_1]) {
                            ;
                        } else {
                            break;
                        }
                        i++;
                    }
                    if (i < ENE_MAX) {
                        if (MyLaserWay == MYLASERWAY_X) {
                            MyLaserWay = MYLASERWAY_Y;
                        } else {
                            MyLaserWay = MYLASERWAY_X;
                        }
                        MyLaserX = EneX[i] + (EneSize[i] / 2) - 8;
                        MyLaserY = EneY[i] + (ResPng[EnePng[i]].Height / 2) - 8;
                    } else {
                        MyLaserWay = MYLASERWAY_NONE;
                        MyLaserX = 0;
                        MyLaserY = -32;
                    }
                } else {
                    // If the head has not yet arrived, it steps 16 px toward the target on X, or
                    // 16 px up on Y or with no axis. While it is still off target, its image
                    // switches to PNG_SPR_MYLASER_2 on X or PNG_SPR_MYLASER_1 on Y.
                    if (MyLaserWay == MYLASERWAY_X) {
                        if (MyX[MY_LASER_1] < MyLaserX) {
                            MyX[MY_LASER_1] += 16;
                        } else {
                            MyX[MY_LASER_1] -= 16;
                        }
                        if ((MyX[MY_LASER_1] + 16 - 4) <= MyLaserX ||
                                    (MyX[MY_LASER_1] + 4) >= (MyLaserX + 16)) {
                            MyPng[MY_LASER_1] = PNG_SPR_MYLASER_2;
                        }
                    } else {
                        MyY[MY_LASER_1] += -16;
                        if ((MyY[MY_LASER_1] + 16 - 4) <= MyLaserY ||
                                    (MyY[MY_LASER_1] + 4) >= (MyLaserY + 16)) {
                            MyPng[MY_LASER_1] = PNG_SPR_MYLASER_1;
                        }
                    }
                }
                // The laser finishes once the head leaves the top of the screen.
                if (MyY[MY_LASER_1] < 0) {
                    MyLaserPat = MYLASERPAT_FINISH;
                }
                break;
            case MYLASERPAT_FINISH:
                // The trail keeps shifting while the head stays hidden, so one segment disappears
                // per frame. The laser returns to NONE after three frames, which lets shots fire
                // again.
                i = MY_LASER_3;
                while (i >= (MY_LASER_1 + 1))
                {
                    MyX[i] = MyX[i - 1];
                    MyY[i] = MyY[i - 1];
                    MyPng[i] = MyPng[i - 1];
                    MyPos[i] = png;
                    i--;
                }
                MyPng[MY_LASER_1] = PNG_NONE;
                if ((MyPng[MY_LASER_1] == PNG_NONE) && 
                                            (MyPng[MY_LASER_2] == PNG_NONE) && 
                                            (MyPng[MY_LASER_3] == PNG_NONE)) {
                    MyLaserPat = MYLASERPAT_NONE;
                }
                break;
        }
    }


    //==========================================
    //  Enemy controller
    //==========================================
    private void EneInit()
    {
        // Frees every slot (EnePat -1, no image) and rewinds the script to row 0, the title row,
        // with no wait and no pending shot.
        for (int i = 0; i < ENE_MAX; i++) {
            EneX[i] = 0;
            EneY[i] = 0;
            EnePng[i] = PNG_NONE;
            EnePos[i] = 0;
            EneSize[i] = 0;
            EneHp[i] = 0;
            EneAttr[i] = ENEATTR_NONE;
            EnePts[i] = 0;
            EneWork0[i] = 0;
            EneWork1[i] = 0;
            EneWork2[i] = 0;
            EneWork3[i] = 0;
            EnePat[i] = -1;
            EneHit[i] = -1;
        }
        EneCtrlWork = 0;
        EneCtrlWait = 0;
        EneCtrlCnt = 0;
        EneCtrlNo = 0;
        EneCtrlPtr = 0;
        EneShotSrc = -1;
        EneShotNo = -1;
        EneShotWork = 0;
    }

    private void EneCtrl()
    {
        int i;
        int p;
        
        // Advances the row. Once every column of the current row has run and no claimed slot is
        // still alive, the cursor moves to the next row and restarts at column 0. An object that
        // never leaves the screen holds its row open until it is destroyed.
        if ((EneCtrlCnt == 0) && (EneCtrlNo == ENE_MAX)) {
            EneCtrlNo = 0;
            EneCtrlPtr++;
        }
        // Runs table entries while no wait is pending. An entry that sets EneCtrlWait stops the
        // loop, while entries that leave it at 0 run in the same frame. Column n is passed slot n.
        // A wait of 8 set in frame f lets the next column run in frame f+8, because the countdown
        // at the end of this method already runs once in frame f.
        while ((EneCtrlWait == 0) && (EneCtrlNo < ENE_MAX)) {
            p = EneCtrlTbl[EneCtrlPtr, EneCtrlNo];
            switch(p) 
            {
                case 0:     Ene000Set(EneCtrlNo);    break;
                case 1:     Ene001Set(EneCtrlNo);    break;
                case 2:     Ene002Set(EneCtrlNo);    break;
                case 3:     Ene003Set(EneCtrlNo);    break;
                case 4:     Ene004Set(EneCtrlNo);    break;
                case 5:     Ene005Set(EneCtrlNo);    break;
                case 6:     Ene006Set(EneCtrlNo);    break;
                case 7:     Ene007Set(EneCtrlNo);    break;
                case 8:     Ene008Set(EneCtrlNo);    break;
                case 9:     Ene009Set(EneCtrlNo);    break;
                case 10:    Ene010Set(EneCtrlNo);    break;
                case 11:    Ene011Set(EneCtrlNo);    break;
                case 12:    Ene012Set(EneCtrlNo);    break;
                case 13:    Ene013Set(EneCtrlNo);    break;
                case 14:    Ene014Set(EneCtrlNo);    break;
                case 15:    Ene015Set(EneCtrlNo);    break;
                case 20:    Ene020Set(EneCtrlNo);    break;
                case 21:    Ene021Set(EneCtrlNo);    break;
                case 30:    Ene030Set(EneCtrlNo);    break;
                case 40:    Ene040Set(EneCtrlNo);    break;
                case 50:    Ene050Set(EneCtrlNo);    break;
                case 51:    Ene051Set(EneCtrlNo);    break;
                case 60:    Ene060Set(EneCtrlNo);    break;
                case 61:    Ene061Set(EneCtrlNo);    break;
                case 70:    Ene070Set(EneCtrlNo);    break;
                case 71:    Ene071Set(EneCtrlNo);    break;
                case 80:    Ene080Set(EneCtrlNo);    break;
                case 90:    Ene090Set(EneCtrlNo);    break;
                case 100:   Ene100Set(EneCtrlNo);    break;
                case 110:   Ene110Set(EneCtrlNo);    break;
                case 111:   Ene111Set(EneCtrlNo);    break;
                case 112:   Ene112Set(EneCtrlNo);    break;
                case 120:   Ene120Set(EneCtrlNo);    break;
                case 121:   Ene121Set(EneCtrlNo);    break;
                case 130:   Ene130Set(EneCtrlNo);    break;
                case 140:   Ene140Set(EneCtrlNo);    break;
                case 141:   Ene141Set(EneCtrlNo);    break;
                case 150:   Ene150Set(EneCtrlNo);    break;
                case 151:   Ene151Set(EneCtrlNo);    break;
                case 152:   Ene152Set(EneCtrlNo);    break;
                case 160:   Ene160Set(EneCtrlNo);    break;
                case 161:   Ene161Set(EneCtrlNo);    break;
                case 170:   Ene170Set(EneCtrlNo);    break;
                case 180:   Ene180Set(EneCtrlNo);    break;
                case 181:   Ene181Set(EneCtrlNo);    break;
                case 250:   Ene250Set(EneCtrlNo);    break;
                case 255:   Ene255Set(EneCtrlNo);    break;
            }
            // Only entries that claim their slot by setting EnePat are counted. Command entries
            // such as 0 to 9, 250 and 255 leave the slot free and do not hold the row.
            if (EnePat[EneCtrlNo] != -1) {
                EneCtrlCnt++;
            }
            EneCtrlNo++;
        }

        // Shot requests last for a single pass. The request is cleared here, set by a shooter's
        // Move, and taken by a shot slot that comes later in the same loop.
        EneShotNo = -1;

        i = 0;
        while (i < ENE_MAX) {
            p = EnePat[i];
            switch(p) 
            {
                case 0:     Ene000Move(i);    break;
                case 1:     Ene001Move(i);    break;
                case 2:     Ene002Move(i);    break;
                case 3:     Ene003Move(i);    break;
                case 4:     Ene004Move(i);    break;
                case 5:     Ene005Move(i);    break;
                case 6:     Ene006Move(i);    break;
                case 7:     Ene007Move(i);    break;
                case 8:     Ene008Move(i);    break;
                case 9:     Ene009Move(i);    break;
                case 10:    Ene010Move(i);    break;
                case 11:    Ene011Move(i);    break;
                case 12:    Ene012Move(i);    break;
                case 13:    Ene013Move(i);    break;
                case 14:    Ene014Move(i);    break;
                case 15:    Ene015Move(i);    break;
                case 20:    Ene020Move(i);    break;
                case 21:    Ene021Move(i);    break;
                case 30:    Ene030Move(i);    break;
                case 40:    Ene040Move(i);    break;
                case 50:    Ene050Move(i);    break;
                case 51:    Ene051Move(i);    break;
                case 60:    Ene060Move(i);    break;
                case 61:    Ene061Move(i);    break;
                case 70:    Ene070Move(i);    break;
                case 71:    Ene071Move(i);    break;
                case 80:    Ene080Move(i);    break;
                case 90:    Ene090Move(i);    break;
                case 100:   Ene100Move(i);    break;
                case 110:   Ene110Move(i);    break;
                case 111:   Ene111Move(i);    break;
                case 112:   Ene112Move(i);    break;
                case 120:   Ene120Move(i);    break;
                case 121:   Ene121Move(i);    break;
                case 130:   Ene130Move(i);    break;
                case 140:   Ene140Move(i);    break;
                case 141:   Ene141Move(i);    break;
                case 150:   Ene150Move(i);    break;
                case 151:   Ene151Move(i);    break;
                case 152:   Ene152Move(i);    break;
                case 160:   Ene160Move(i);    break;
                case 161:   Ene161Move(i);    break;
                case 170:   Ene170Move(i);    break;
                case 180:   Ene180Move(i);    break;
                case 181:   Ene181Move(i);    break;
                case 250:   Ene250Move(i);    break;
                case 255:   Ene255Move(i);    break;
            }
            if (EnePng[i] != PNG_NONE) {
                // Applies damage from the previous frame's HitCheck. EneHit 1 to 6 means a shot or
                // laser segment overlapped and the ship did not; index 0, the ship, wins in
                // HitCheck. Each frame of contact removes one point of EneHp. While the enemy
                // survives, a shot hit scores 50 and a laser hit scores 10. The last point awards
                // EnePts and turns the slot into an explosion.
                if (EneHit[i] >= 1 && EneHp[i] > 0 && 
                             (EneAttr[i] & ENEATTR_ATTACK) != 0) {
                    EneHp[i]--;
                    if (EneHp[i] > 0) {
                        if (EneHit[i] >= 4) {
                            ScoreAdd(10);
                        } else {
                            ScoreAdd(50);
                        }
                        // Every shot hit plays the sound. Laser hits play it only when the
                        // remaining EneHp is a multiple of 4, so a laser held on a target does not
                        // sound on every frame.
                        if (EneHit[i] < 4 || ((EneHp[i] % 4) == 0)) {
                            if ((EneAttr[i] & ENEATTR_BIO) != 0) {
                                WavPlay(WAV_BLOW, WAV_BLOW);
                            } else {
                                WavPlay(WAV_HIT, WAV_HIT);
                            }
                        }
                    } else {
                        ScoreAdd(EnePts[i]);
                        // The explosion keeps the slot's pattern non-negative, so the slot stays
                        // counted, and the row waits, until the explosion moves itself off-screen.
                        if ((EneAttr[i] & ENEATTR_BOSS) != 0) {
                            Ene161Set(i);
                        } else {
                            Ene160Set(i);
                        }
                    }
                }
                // Removes slots that have gone off-screen, freeing and uncounting them. Patterns
                // end themselves by setting an image and moving Y past HEIGHT, often to 209. This
                // test is skipped while EnePng is PNG_NONE, which is how hidden shots keep their
                // slots.
                if ((EneX[i] + EneSize[i] < 0) || (EneX[i] > 160) || 
                        ((EneY[i] + ResPng[EnePng[i]].Height) < 0) || 
                        (EneY[i] > HEIGHT)) {
                    EnePng[i] = PNG_NONE;
                    EnePat[i] = -1;
                    EneCtrlCnt--;
                }
            }
            i++;
        }

        // The wait counts down here after spawning and moving, which sets the frame on which the
        // next column becomes due.
        if (EneCtrlWait > 0) {
            EneCtrlWait--;
        }
    }

    private void Ene000Set(int no)      //My Ship Enter
    {
        // Command entries like this one only change shared state and leave EnePat at -1, so the
        // slot stays free and uncounted.
        MyShipPat = MYSHIPPAT_SET | MYSHIPPAT_ENTER;
    }
    private void Ene000Move(int no)
    {
    }

    private void Ene001Set(int no)      //My Ship Exit
    {
        MyShipPat = MYSHIPPAT_SET | MYSHIPPAT_EXIT;
    }
    private void Ene001Move(int no)
    {
    }

    private void Ene002Set(int no)      //Background Speed Up
    {
        // Each entry raises the scroll speed by one, up to 8.
        if (BgSpeed < BGSPEED_MAX) {
            BgSpeed++;
        }
    }
    private void Ene002Move(int no)
    {
    }

    private void Ene003Set(int no)      //Background Speed Down
    {
        // Each entry lowers the speed by one. At 0 the stars freeze, and at -1 they are hidden.
        if (BgSpeed > BGSPEED_OFF) {
            BgSpeed--;
        }
    }
    private void Ene003Move(int no)
    {
    }

    private void Ene004Set(int no)      //Stage Jump
    {
        // Jumps to a stage. It scans forward from the current row, counting rows whose first entry
        // is 5 as stages 2, 3 and so on, and moves the cursor to the row whose count equals
        // ParamStage. It stops at the row beginning with 255, so for stage 1 nothing matches and
        // the script carries on. EneCtrlNo is not reset, so the next columns are read from the new
        // row and that row's leading 5 is skipped, leaving ParamStage unchanged.
        int i;
        int stg;
        stg = 1;
        i = EneCtrlPtr;
        while (true) {
            if (EneCtrlTbl[i, 0] == 5) {
                stg++;
                if (stg == ParamStage) {
                    EneCtrlPtr = i;
                    break;
                }
            }
            if (EneCtrlTbl[i, 0] == 255) {
                break;
            }
            i++;
        }
    }
    private void Ene004Move(int no)
    {
    }

    private void Ene005Set(int no)      //Stage Up
    {
        // Raises the stage shown in the HUD. Ene004Set jumps by this value, and a start with F5
        // from the title screen keeps it.
        if (ParamStage < PARAMSTAGE_MAX) {
            ParamStage++;
        }
    }
    private void Ene005Move(int no)
    {
    }

    private void Ene006Set(int no)      //Shield Up
    {
        // Each entry adds one shield point, up to 5. The stage rows place several of these entries
        // 8 frames apart.
        if (ParamShield < PARAMSHIELD_MAX) {
            ParamShield++;
        }
    }
    private void Ene006Move(int no)
    {
    }

    private void Ene007Set(int no)
    {
        // Lets F1 pause the game from this point of the script on.
        PauseFlag = PAUSE_ENA;
    }
    private void Ene007Move(int no)
    {
    }

    private void Ene008Set(int no)
    {
        // Stops F1 from pausing again.
        PauseFlag = PAUSE_DIS;
    }
    private void Ene008Move(int no)
    {
    }

    private void Ene009Set(int no)
    {
        // Clears the shared counter that the following patterns of the row use to count respawns,
        // steps or pods.
        EneCtrlWork = 0;
    }
    private void Ene009Move(int no)
    {
    }

    private void Ene010Set(int no)      //Enemy #1
    {
        // Even slots start at x 16 and odd slots at x 128, 16 px above the screen.
        if ((no & 1) == 0) {
            EneX[no] = 16;
        } else {
            EneX[no] = 160 - 16 - 16;
        }
        EneY[no] = -16;
        EnePng[no] = PNG_SPR_ENESHIP1;
        EnePos[no] = 0;
        EneSize[no] = 16;
        EneHp[no] = 1;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
        EnePts[no] = 100;
        EneWork0[no] = 16;
        EnePat[no] = 10;
        EneCtrlWait = 8;
    }
    private void Ene010Move(int no)
    {
        // Descends 2 px per frame to one third of the screen (y 64). Then it spends 16 frames
        // sliding 2 px per frame toward the ship's x, and finally drops 4 px per frame until it
        // leaves the bottom.
        if (EneY[no] <= (HEIGHT / 3)) {
            EneY[no] += 2;
        } else {
            if (EneWork0[no] > 0) {
                EneWork0[no]--;
                if (EneX[no] < MyX[MY_SHIP]) {
                    EneX[no] += 2;
                } else {
                    EneX[no] -= 2;
                }
            } else {
                EneY[no] += 4;
            }
        }
        // A four-cell animation that advances one step every second frame.
        if ((LoopCnt & 1) == 0) {
            if (EnePos[no] < 48) {
                EnePos[no] += 16;
            } else {
                EnePos[no] = 0;
            }
        }
    }

    private void Ene011Set(int no)      //Enemy #2
    {
        // Bit 1 of the slot chooses the half: slots with it clear start at x 0 to 64, the others
        // at x 80 to 144.
        if ((no & 2) == 0) {
            EneX[no] = RandomGet(0, 4) * 16;
        } else {
            EneX[no] = RandomGet(5, 9) * 16;
        }
        EneY[no] = -16;
        EnePng[no] = PNG_SPR_ENESHIP2;
        EnePos[no] = 0;
        EneSize[no] = 16;
        EneHp[no] = 16;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
        EnePts[no] = 500;
        EnePat[no] = 11;
        // The long wait spaces these enemies out. EneShotSrc binds the shot entry that follows
        // this one in the row.
        EneCtrlWait = 64;
        EneShotSrc = no;
    }
    private void Ene011Move(int no)
    {
        if ((LoopCnt & 1) == 0) {
            EneY[no]++;
            if (EnePos[no] < 48) {
                EnePos[no] += 16;
            } else {
                EnePos[no] = 0;
            }
        }
        // Every 16 frames this requests a shot with a random sideways drift of -4 to 4 px per
        // frame.
        if ((LoopCnt & 0x0F) == 0) {
            EneShotNo = no;
            EneShotWork = RandomGet(-4, 4);
        }
    }

    private void Ene012Set(int no)      //Enemy #3
    {
        EneX[no] = RandomGet(0, 9) * 16;
        EneY[no] = -16;
        EnePng[no] = PNG_SPR_ENESHIP3;
        EnePos[no] = 0;
        EneSize[no] = 16;
        EneHp[no] = 3;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
        EnePts[no] = 300;
        EnePat[no] = 12;
        EneCtrlWait = 8;
    }
    private void Ene012Move(int no)
    {
        // Falls 8 px per frame while on cell 0. Once near the bottom (y 176), it switches to cell
        // 16 and climbs 2 px per frame until it leaves the top.
        if (EnePos[no] == 0) {
            EneY[no] += 8;
            if (EneY[no] >= (HEIGHT - 16)) {
                EnePos[no] = 16;
            }
        } else {
            EneY[no] -= 2;
        }
    }

    private void Ene013Set(int no)      //Enemy #4
    {
        // Even slots rise on the left edge heading right, and odd slots on the right edge heading
        // left. y HEIGHT is just below the field but not past it, so the removal test keeps the
        // slot.
        if ((no & 1) == 0) {
            EneX[no] = 0;
            EnePos[no] = 0;
            EneWork2[no] = 6;
        } else {
            EneX[no] = 160 - 16;
            EnePos[no] = 16;
            EneWork2[no] = -6;
        }
        EneY[no] = HEIGHT;
        EnePng[no] = PNG_SPR_ENESHIP4;
        EneSize[no] = 16;
        EneHp[no] = 1;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
        EnePts[no] = 100;
        EneWork0[no] = 0;
        EneWork1[no] = 32;
        EnePat[no] = 13;
        EneCtrlWait = 8;
    }
    private void Ene013Move(int no)
    {
        // Phase 0 bobs between y 192 and 184 for 32 frames. Phase 1 climbs 2 px per frame to a
        // random height of 32, 48 or 64. Phase 2 dives diagonally, 6 px across and 6 px down per
        // frame.
        switch (EneWork0[no])
        {
            case 0:
                if (EneWork1[no] > 0) {
                    EneWork1[no]--;
                    if ((LoopCnt & 0x02) == 0) {
                        EneY[no] = HEIGHT;
                    } else {
                        EneY[no] = HEIGHT - 8;
                    }
                } else {
                    EneY[no] = HEIGHT - 8;
                    EneWork0[no] = 1;
                    EneWork1[no] = RandomGet(2, 4) * 16;
                }
                break;
            case 1:
                EneY[no] -= 2;
                if (EneY[no] <= EneWork1[no]) {
                    EneWork0[no] = 2;
                }
                break;
            case 2:
                EneX[no] += EneWork2[no];
                EneY[no] += 6;
                break;
        }
    }

    private void Ene014Set(int no)      //Enemy #5
    {
        // Appears mid-screen with no attributes, so it can neither be hit nor targeted while it
        // rises.
        EneX[no] = RandomGet(0, 9) * 16;
        EneY[no] = HEIGHT / 3;
        EnePng[no] = PNG_SPR_ENESHIP5;
        EnePos[no] = 0;
        EneSize[no] = 16;
        EneHp[no] = 1;
        EneAttr[no] = ENEATTR_NONE;
        EnePts[no] = 200;
        EneWork0[no] = 0;
        EneWork1[no] = 0;
        EneWork2[no] = -3;
        EnePat[no] = 14;
        EneCtrlWait = 8;
        EneShotSrc = no;
    }
    private void Ene014Move(int no)
    {
        // EneWork0 counts frames. The enemy rises 3 px per frame for 7 frames, 2 px for 8 frames
        // and 1 px for 8 frames, 45 px in total, taking it from y 64 to y 19. On frame 24 it
        // becomes hittable, turns 3 px per frame toward the ship, dives 6 px per frame, and
        // requests one shot whose drift is whatever EneShotWork was last set to.
        EneWork0[no]++;
        if (EneWork0[no] == 8) {
            EnePos[no] = 16;
            EneWork2[no] = -2;
        }
        if (EneWork0[no] == 16) {
            EnePos[no] = 32;
            EneWork2[no] = -1;
        }
        if (EneWork0[no] == 24) {
            EnePos[no] = 48;
            EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
            if (EneX[no] < MyX[MY_SHIP]) {
                EneWork1[no] = 3;
            } else {
                EneWork1[no] = -3;
            }
            EneWork2[no] = 6;
            EneShotNo = no;
        }
        EneX[no] += EneWork1[no];
        EneY[no] += EneWork2[no];
    }

    private void Ene015Set(int no)      //Enemy #6
    {
        // Bit 1 of the slot picks the side: from x -16 moving right, or from x 160 moving left.
        // Both start exactly at the limits the removal test still allows.
        if ((no & 2) == 0) {
            EneX[no] = 0 - 16;
            EnePos[no] = 0;
            EneWork2[no] = 2;
        } else {
            EneX[no] = 160;
            EnePos[no] = 16;
            EneWork2[no] = -2;
        }
        // The upper bits of the slot pick the row: slots 0 to 3 at y 56, 4 to 7 at y 88, 8 to 11
        // at y 120, and 12 to 15 at y 152.
        EneY[no] = (no >> 2) * 32 + 56;
        EnePng[no] = PNG_SPR_ENESHIP6;
        EneSize[no] = 16;
        EneHp[no] = 1;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
        EnePts[no] = 200;
        EneWork0[no] = 0;
        EneWork1[no] = 12;
        EnePat[no] = 15;
        // There is no wait, so all entries of a group appear in the same frame.
        EneCtrlWait = 0;
        EneShotSrc = no;
    }
    private void Ene015Move(int no)
    {
        // EneWork1 is a countdown shared by the phases. The enemy spends 12 frames entering,
        // moving 2 px across and 2 px up. It then hovers for 32 frames, requesting a shot on every
        // frame that drifts 3 px toward its travel direction; the bound shot launches only when it
        // is free. Finally it retreats the way it came while still climbing.
        if (EneWork1[no] > 0) {
            EneWork1[no]--;
        }
        switch (EneWork0[no])
        {
            case 0:
                EneX[no] += EneWork2[no];
                EneY[no] -= 2;
                if (EneWork1[no] == 0) {
                    EneWork0[no] = 1;
                    EneWork1[no] = 32;
                }
                break;
            case 1:
                EneShotNo = no;
                if (EneWork2[no] > 0) {
                    EneShotWork = 3;
                } else {
                    EneShotWork = -3;
                }
                if (EneWork1[no] == 0) {
                    EneWork0[no] = 2;
                }
                break;
            case 2:
                EneX[no] -= EneWork2[no];
                EneY[no] -= 2;
                break;
        }
    }

    private void Ene020Set(int no)      //Wall
    {
        // Slots with bit 1 clear make a pipe from the left edge. It shows the image from a random
        // offset of 24 to 80, so its width is 144 minus that offset. The other slots make a pipe
        // 64 to 120 px wide, flush with the right edge. EneWork0 is the x at which the Ene021 slot
        // that follows places its beam: 16 px in from the inner end on the left, or 8 px in on the
        // right. For example, an offset of 40 gives width 104 and beam x 88.
        if ((no & 2) == 0) {
            EnePos[no] = RandomGet(3, 10) * 8;
            EneSize[no] = 16 * 9 - EnePos[no];
            EneX[no] = 0;
            EneWork0[no] = EneX[no] + EneSize[no] - 16;
        } else {
            EnePos[no] = 0;
            EneSize[no] = RandomGet(8, 15) * 8;
            EneX[no] = 160 - EneSize[no];
            EneWork0[no] = EneX[no] + 8;
        }
        EneY[no] = -16;
        EnePng[no] = PNG_PCG_PIPE;
        // EneHp 0 combined with ENEATTR_ATTACK means the pipe blocks shots but cannot be
        // destroyed.
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK;
        EnePts[no] = 0;
        EnePat[no] = 20;
        EneCtrlWait = 0;
    }
    private void Ene020Move(int no)
    {
        // Scrolls 8 px every eighth frame. Starting from -16 it lands exactly on y 32, 48 and 72,
        // the values Ene021Move waits for.
        if ((LoopCnt & 7) == 0) {
            EneY[no] += 8;
        }
    }

    private void Ene021Set(int no)
    {
        // Starts invisible and follows the pipe in slot no - 1, so it depends on the entry before
        // it being an Ene020. ENEATTR_HIT without ATTACK means the beam hurts the ship but lets
        // shots pass through.
        EneX[no] = 0;
        EneY[no] = 0;
        EnePng[no] = PNG_NONE;
        EnePos[no] = 0;
        EneSize[no] = 0;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT;
        EnePts[no] = 0;
        EneWork0[no] = 0;
        EnePat[no] = 21;
        EneCtrlWait = 80;
    }
    private void Ene021Move(int no)
    {
        // The phases are keyed to the pipe's y. At 32 the beam appears just under the pipe. At 48
        // it switches to PNG_PCG_BEAM_1 and plays the beam sound. At 72 it jumps to y 209, so
        // EneCtrl frees it.
        switch (EneWork0[no])
        {
            case 0:
                if (EneY[no - 1] == 32) {
                    EneX[no] = EneWork0[no - 1];
                    EneY[no] = EneY[no - 1] + 16;
                    EnePng[no] = PNG_PCG_BEAM_0;
                    EnePos[no] = 0;
                    EneSize[no] = 16;
                    EneWork0[no] = 1;
                } else {
                    ;
                }
                break;
            case 1:
                EneY[no] = EneY[no - 1] + 16;
                if (EneY[no - 1] == 48) {
                    EnePng[no] = PNG_PCG_BEAM_1;
                    EnePos[no] = 0;
                    EneSize[no] = 16;
                    EneWork0[no] = 2;
                    WavPlay(WAV_BEAM, WAV_BEAM);
                } else {
                    // The image toggles on frames where bit 1 of LoopCnt is clear, which makes the
                    // beam flicker before it fires.
                    if ((LoopCnt & 2) == 0) {
                        if (EnePng[no] == PNG_PCG_BEAM_0) {
                            EnePng[no] = PNG_NONE;
                        } else {
                            EnePng[no] = PNG_PCG_BEAM_0;
                        }
                    }
                }
                break;
            case 2:
                EneY[no] = EneY[no - 1] + 16;
                if (EneY[no - 1] == 72) {
                    EneY[no] = 16 * 13 + 1;
                }
                break;
        }
    }

    private void Ene030Set(int no)      //Ice #1
    {
        // Slots 8 and above get 48 hit points. Lower slots get 0 and cannot be destroyed.
        if (no >= 8) {
            EneHp[no] = 48;
        } else {
            EneHp[no] = 0;
        }
        EneX[no] = RandomGet(2, 16) * 8;
        EneY[no] = -16;
        EnePng[no] = PNG_PCG_ICE;
        EnePos[no] = RandomGet(0, 1) * 16;
        EneSize[no] = 16;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
        EnePts[no] = 500;
        EneWork0[no] = 7;
        EnePat[no] = 30;
        EneCtrlWait = 16;
    }
    private void Ene030Move(int no)
    {
        // EneWork0 is a frame mask: the ice falls 8 px when (LoopCnt & mask) is 0, which is every
        // 8th frame at first. When it falls past the bottom, it respawns at a random column with
        // mask 15, 7 or 3, meaning every 16th, 8th or 4th frame. Respawns stop once EneCtrlWork
        // has counted 64 across all ice slots; after that the ice is removed.
        if ((LoopCnt & EneWork0[no]) == 0) {
            EneY[no] += 8;
            if (EneY[no] > HEIGHT) {
                if (EneCtrlWork < 64) {
                    EneCtrlWork++;
                    EneX[no] = RandomGet(0, 18) * 8;
                    EneY[no] = -16;
                    EnePos[no] = RandomGet(0, 1) * 16;
                    EneWork0[no] = 15 >> RandomGet(0, 2);
                }
            }
        }
    }

    private void Ene040Set(int no)      //Core
    {
        // Even slots use the left columns 0 to 56 and odd slots 80 to 136. The stop height is (no
        // + 1) * 8, so slot 4 stops at y 40.
        if ((no & 1) == 0) {
            EneX[no] = RandomGet(0, 7) * 8;
        } else {
            EneX[no] = RandomGet(10, 17) * 8;
        }
        EneY[no] = -16;
        EnePng[no] = PNG_PCG_CORE;
        EnePos[no] = 0;
        EneSize[no] = 24;
        // The core stays closed and indestructible (EneHp 0, no SEARCH) until it opens.
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK;
        EnePts[no] = 500;
        EneWork0[no] = 0;
        EneWork1[no] = (no + 1) * 8;
        EnePat[no] = 40;
        EneCtrlWait = 0;
        EneShotSrc = no;
    }
    private void Ene040Move(int no)
    {
        // Phase 0 falls 8 px every second frame to its stop height. Phase 1 waits 32 frames, then
        // opens: cell 24, 8 hit points, and a valid laser target. Phase 2 sinks 8 px every 16
        // frames, each time requesting a shot whose drift cycles through 0, 2 and -2.
        switch (EneWork0[no])
        {
            case 0:
                if ((LoopCnt & 1) == 0) {
                    EneY[no] += 8;
                    if (EneY[no] >= EneWork1[no]) {
                        EneWork0[no] = 1;
                        EneWork1[no] = 32;
                    }
                }
                break;
            case 1:
                if (EneWork1[no] > 0) {
                    EneWork1[no]--;
                } else {
                    EnePos[no] = 24;
                    EneHp[no] = 8;
                    EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
                    EneWork0[no] = 2;
                    EneWork1[no] = -2;
                }
                break;
            case 2:
                if ((LoopCnt & 15) == 0) {
                    EneY[no] += 8;
                    EneWork1[no] += 2;
                    if (EneWork1[no] > 2) {
                        EneWork1[no] = -2;
                    }
                    EneShotNo = no;
                    EneShotWork = EneWork1[no];
                }
                break;
        }
    }

    private void Ene050Set(int no)      //Plant
    {
        // The plant starts 80 px above the screen with EneHp 0, so it blocks shots and cannot be
        // destroyed.
        EneX[no] = RandomGet(1, 17) * 8;
        EneY[no] = (0 - 80);
        EnePng[no] = PNG_PCG_PLANT;
        EnePos[no] = 0;
        EneSize[no] = 16;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK;
        EnePts[no] = 0;
        EnePat[no] = 50;
        EneCtrlWait = 80 + 56;
        EneShotSrc = no;
    }
    private void Ene050Move(int no)
    {
        // Every 8th frame the plant scrolls down 8 px. While it is between y -40 and 152, and once
        // more than 16 respawns have been counted, it requests a thorn aimed toward the centre: +8
        // px per frame from the left half, -8 px from the right. Each fall past the bottom
        // respawns the plant and counts one respawn, up to 24.
        if ((LoopCnt & 7) == 0) {
            EneY[no] += 8;
            if ((EneY[no] > -40) && (EneY[no] < (HEIGHT - 40))) {
                if (EneCtrlWork > 16) {
                    EneShotNo = no;
                    if (EneX[no] < 80) {
                        EneShotWork = 8;
                    } else {
                        EneShotWork = -8;
                    }
                }
            }
            if (EneY[no] > HEIGHT) {
                if (EneCtrlWork < 24) {
                    EneCtrlWork++;
                    EneX[no] = RandomGet(1, 17) * 8;
                    EneY[no] = (0 - 80);
                }
            }
        }
    }

    private void Ene051Set(int no)      //Enemy shot #1
    {
        EneX[no] = 0;
        EneY[no] = 0;
        EnePng[no] = PNG_NONE;
        EnePos[no] = 0;
        EneSize[no] = 0;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT;
        EnePts[no] = 0;
        // Binds to the shooter that an earlier entry set up, through EneShotSrc. The thorn starts
        // hidden, so it neither collides nor gets removed until it is fired.
        EneWork0[no] = EneShotSrc;
        EneWork1[no] = 0;
        EnePat[no] = 51;
        EneCtrlWait = 0;
    }
    private void Ene051Move(int no)
    {
        int src;
        src = EneWork0[no];
        // Fires only when its shooter made a request in this pass, the shooter is visible, and
        // this thorn is free. The thorn appears centred on the shooter and takes the requested
        // drift. Clearing EneShotNo stops other thorns bound to the same shooter from firing as
        // well.
        if ((EneShotNo == src) && (EnePng[src] != PNG_NONE) && (EnePng[no] == PNG_NONE)) {
            EneX[no] = EneX[src] + (EneSize[src] / 2) - 8;
            EneY[no] = EneY[src] + (ResPng[EnePng[src]].Height / 2) - 8;
            EnePng[no] = PNG_SPR_THORN;
            EnePos[no] = 0;
            EneSize[no] = 16;
            EneWork1[no] = EneShotWork;
            EneShotNo = -1;
            WavPlay(WAV_THORN, WAV_THORN);
        }
        // A thorn that leaves the field just hides, and the slot stays claimed for the next shot.
        // Once the shooter's slot has been freed, the thorn gives itself an image and a y past
        // HEIGHT, so EneCtrl frees this slot too.
        if (EnePng[no] != PNG_NONE) {
            EneX[no] += EneWork1[no];
            EneY[no] += 1;
            if ((EneX[no] + EneSize[no] < 0) || (EneX[no] > 160) ||
                            (EneY[no] > HEIGHT)) {
                EnePng[no] = PNG_NONE;
            }
        } else {
            if (EnePat[src] == -1) {
                EneY[no] = HEIGHT + 17;
                EnePng[no] = PNG_SPR_THORN;
            }
        }
    }

    private void Ene060Set(int no)      //Flower
    {
        EneX[no] = RandomGet(3, 14) * 8;
        EneY[no] = (0 - 24);
        EnePng[no] = PNG_PCG_FLOWER;
        EnePos[no] = 0;
        EneSize[no] = 24;
        EneHp[no] = 0;
        // The flower has no attributes, so it cannot collide with anything; it only releases
        // pollen.
        EneAttr[no] = ENEATTR_NONE;
        EnePts[no] = 0;
        EnePat[no] = 60;
        EneCtrlWait = 56 * 2;
        EneShotSrc = no;
    }
    private void Ene060Move(int no)
    {
        // Moves 8 px every 32 frames and respawns while fewer than 22 respawns have been counted.
        // This pattern does not raise that count itself.
        if ((LoopCnt & 0x1F) == 0) {
            EneY[no] += 8;
            if (EneY[no] > HEIGHT) {
                if (EneCtrlWork < 22) {
                    EneX[no] = RandomGet(3, 14) * 8;
                    EneY[no] = (0 - 24);
                }
            }
        }
        // Every 16 frames, while the flower is between y 0 and 120, it requests pollen that drifts
        // 0 to 2 px per frame toward the ship's side.
        if ((LoopCnt & 0x0F) == 0) {
            if (EneY[no] > 0 && EneY[no] < (16 * 7 + 8)) {
                EneShotNo = no;
                if (EneX[no] < MyX[MY_SHIP]) {
                    EneShotWork = RandomGet(0, 2);
                } else {
                    EneShotWork = RandomGet(-2, 0);
                }
            }
        }
    }

    private void Ene061Set(int no)      //Enemy shot #2
    {
        EneX[no] = 0;
        EneY[no] = 0;
        EnePng[no] = PNG_NONE;
        EnePos[no] = 0;
        EneSize[no] = 0;
        EneHp[no] = 0;
        // Pollen can be shot. Any overlap recorded for it, including with the ship, pops it for
        // 100 points. That is handled in Ene061Move, because an EneHp of 0 keeps EneCtrl's damage
        // step from acting.
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
        EnePts[no] = 100;
        EneWork0[no] = EneShotSrc;
        EneWork1[no] = 0;
        EnePat[no] = 61;
        EneCtrlWait = 112;
    }
    private void Ene061Move(int no)
    {
        int src;
        src = EneWork0[no];
        // Uses the same binding and launch rule as Ene051Move, without a launch sound.
        if ((EneShotNo == src) && (EnePng[src] != PNG_NONE) && (EnePng[no] == PNG_NONE)) {
            EneX[no] = EneX[src] + (EneSize[src] / 2) - 8;
            EneY[no] = EneY[src] + (ResPng[EnePng[src]].Height / 2) - 8;
            EnePng[no] = PNG_SPR_POLLEN;
            EnePos[no] = 0;
            EneSize[no] = 16;
            EneWork1[no] = EneShotWork;
            EneShotNo = -1;
        }
        if (EnePng[no] != PNG_NONE) {
            EneX[no] += EneWork1[no];
            EneY[no] += 2;
            // The pollen falls 2 px per frame. It hides on leaving the field or when touched, and
            // scores only when touched.
            if ((EneHit[no] != -1) || (EneX[no] + EneSize[no] < 0) || 
                       (EneX[no] > 160) || (EneY[no] > HEIGHT)) {
                EnePng[no] = PNG_NONE;
                if (EneHit[no] != -1) {
                    ScoreAdd(EnePts[no]);
                    WavPlay(WAV_BREAK, WAV_BREAK);
                }
            }
        } else {
            if (EnePat[src] == -1) {
                EneY[no] = HEIGHT + 17;
                EnePng[no] = PNG_SPR_POLLEN;
            }
        }
    }

    private void Ene070Set(int no)      //Slime #1
    {
        // Waits hidden just past the lower-left corner, exactly on the edge of the removal test,
        // with 256 hit points.
        EneX[no] = 0 - 16;
        EneY[no] = HEIGHT;
        EnePng[no] = PNG_SPR_SLIME;
        EnePos[no] = 0;
        EneSize[no] = 16;
        EneHp[no] = 256;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH | ENEATTR_BIO;
        EnePts[no] = 0;
        EneWork0[no] = 0;
        EneWork1[no] = 0;
        EneWork2[no] = 0;
        EnePat[no] = 70;
        EneCtrlWait = 0;
    }
    private void Ene070Move(int no)
    {
        // Stays dormant until more than 8 respawns have been counted in EneCtrlWork. After that,
        // EneWork0 loops from 31 down to 0. While it is at or above a random threshold of 16 to
        // 30, the slime crawls 2 px down and 3 px toward the ship, though not sideways while it is
        // being hit; otherwise it rests on cell 32. Bit 2 of LoopCnt adds 16 to the cell.
        if (EneCtrlWork > 8) {
            if (EneWork0[no] > 0) {
                EneWork0[no]--;
            } else {
                EneWork0[no] = 31;
                EneWork1[no] = RandomGet(16, 30);
                EneWork2[no] = 3;
            }
            if (EneWork0[no] >= EneWork1[no]) {
                if (EneHit[no] != -1) {
                    EneWork2[no] = 0;
                }
                if (EneX[no] < MyX[MY_SHIP]) {
                    EneX[no] += EneWork2[no];
                } else {
                    EneX[no] -= EneWork2[no];
                }
                EneY[no] += 2;
                EnePos[no] = 0;
            } else {
                EnePos[no] = 32;
            }
            if ((LoopCnt & 4) == 0) {
                EnePos[no] += 16;
            }
            if (EneY[no] > HEIGHT) {
                if (EneCtrlWork < 24) {
                    EneX[no] = RandomGet(0, 18) * 8;
                    EneY[no] = (0 - 16);
                }
            }
            // Refilling at 240 means sixteen hits never use it up. Each hit still scores in
            // EneCtrl.
            if (EneHp[no] <= (256 - 16)) {
                EneHp[no] = 256;
            }
        }
    }

    private void Ene071Set(int no)      //Slime #2
    {
        EneX[no] = RandomGet(0, 18) * 8;
        EneY[no] = 16;
        EnePng[no] = PNG_SPR_SLIME;
        EnePos[no] = (no & 1) * 16;
        EneSize[no] = 16;
        EneHp[no] = 48;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH | ENEATTR_BIO;
        EnePts[no] = 0;
        EneWork0[no] = 0;
        EnePat[no] = 71;
        EneCtrlWait = 24;
    }
    /// <summary>
    /// Uses a 32-frame cycle. For 8 frames the slime slides 1 px toward the ship, unless it is
    /// being hit, and drops 2 px; it rests for the other 24 frames. Past the bottom it wraps to y
    /// 16 instead of leaving, so it stays counted until it is destroyed.
    /// </summary>
    private void Ene071Move(int no)
    {
        EneWork0[no]++;
        EneWork0[no] &= 0x1F;
        if (EneWork0[no] < 8) {
            if (EneHit[no] == -1) {
                if (EneX[no] < MyX[MY_SHIP]) {
                    EneX[no]++;
                } else {
                    EneX[no]--;
                }
            }
            EneY[no] += 2;
            EnePos[no] = (no & 1) * 16;
        } else {
            EnePos[no] = ((no & 1) + 2) * 16;
        }
        if (EneY[no] > HEIGHT) {
            EneX[no] = RandomGet(0, 18) * 8;
            EneY[no] = 16;
        }
        // While a laser segment touches it, the slime drops ENEATTR_HIT. The next HitCheck then
        // misses it, and the frame after that restores the bit, so a laser damages it only every
        // other frame.
        if (EneHit[no] >= 4) {
            EneAttr[no] = ENEATTR_ATTACK | ENEATTR_SEARCH | ENEATTR_BIO;
        } else {
            EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH | ENEATTR_BIO;
        }
    }

    private void Ene080Set(int no)      //Wall
    {
        // The even slot is the left wall and the odd slot the right wall. The odd slot's long wait
        // holds back the entry that follows it.
        if ((no & 1) == 0) {
            EneX[no] = 0;
            EneCtrlWait = 0;
        } else {
            EneX[no] = 160 - 16;
            EneCtrlWait = 80 * 2 + 48;
        }
        EneY[no] = (0 - (16 * 13));
        EnePng[no] = PNG_PCG_WALL;
        EnePos[no] = 0;
        EneSize[no] = 16;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK;
        EnePts[no] = 0;
        EnePat[no] = 80;
    }
    private void Ene080Move(int no)
    {
        int p;
        // While EneCtrlWork is 0 or more, this sets the walls' columns: the left wall at
        // (EneCtrlWork - 1) * 8 and the right wall at (19 - EneCtrlWork) * 8. When the count is 0,
        // half-width images sit at the edges. With EneCtrlWork at 6 the walls stand at x 40 and x
        // 104. Every 8th frame y steps 8 and snaps back to -8 after passing 0, so the walls stay
        // on screen.
        if (EneCtrlWork >= 0) {
            if ((no & 1) == 0) {
                p = EneCtrlWork - 1;
            } else {
                p = 19 - EneCtrlWork;
            }
            if (p == -1) {
                p = 0;
                EnePos[no] = 8;
                EneSize[no] = 8;
            } else if (p == 19) {
                EnePos[no] = 0;
                EneSize[no] = 8;
            } else {
                EnePos[no] = 0;
                EneSize[no] = 16;
            }
            EneX[no] = p * 8;
            if ((LoopCnt & 7) == 0) {
                EneY[no] += 8;
                if (EneY[no] > 0) {
                    EneY[no] = (0 - 8);
                }
                // Once the row is exhausted and at most the two walls remain, the right wall
                // lowers EneCtrlWork by 1 every 8th frame; the left wall subtracts 0. This opens
                // the walls. Below 0, both simply scroll down and leave.
                if (EneCtrlNo == ENE_MAX && EneCtrlCnt <= 2) {
                    EneCtrlWork -= (no & 1);
                }
            }
        } else {
            if ((LoopCnt & 7) == 0) {
                EneY[no] += 8;
            }
        }
    }

    private void Ene090Set(int no)      //Steel
    {
        // Drops in above the ship's current x. Slot 15 uses cell 0 and the other slots use cell
        // 16.
        if (no == 15) {
            EnePos[no] = 0;
        } else {
            EnePos[no] = 16;
        }
        EneX[no] = MyX[MY_SHIP];
        EneY[no] = 0 - 16;
        EnePng[no] = PNG_SPR_STEEL;
        EneSize[no] = 16;
        EneHp[no] = 256;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
        EnePts[no] = 0;
        EnePat[no] = 90;
        EneCtrlWait = 80 * 2 + 48;
    }
    private void Ene090Move(int no)
    {
        // Acts every second frame. When overlapped, the block is pushed 3 px further away from the
        // ship if it is more than 8 px to one side; otherwise it jitters by -1 to 1 px. It is
        // clamped to x 0..144 and sinks 1 px.
        if ((LoopCnt & 1) == 0) {
            if (EneHit[no] != -1) {
                if (EneX[no] < (MyX[MY_SHIP] - 8)) {
                    EneX[no] -= 3;
                } else if (EneX[no] > (MyX[MY_SHIP] + 8)) {
                    EneX[no] += 3;
                }
            } else {
                EneX[no] += RandomGet(-1, 1);
            }
            if (EneX[no] < 0) {
                EneX[no] = 0;
            } else if (EneX[no] > (160 - 16)) {
                EneX[no] = 160 - 16;
            }
            EneY[no] += 1;
            // Reaching y 88 raises EneCtrlWork, which narrows the Ene080 walls. The count goes up
            // to 6 and then settles back to 5.
            if (EneY[no] == 88) {
                if (EneCtrlWork < 6) {
                    EneCtrlWork++;
                } else {
                    EneCtrlWork = 5;
                }
            }
            // Refilling at 240 means the block cannot be destroyed.
            if (EneHp[no] <= (256 - 16)) {
                EneHp[no] = 256;
            }
        }
    }

    private void Ene100Set(int no)      //BOSS #1
    {
        EneX[no] = 56;
        EneY[no] = 56;
        EnePng[no] = PNG_PCG_BOSS1;
        EnePos[no] = 0;
        EneSize[no] = 48;
        EneHp[no] = 96;
        EneAttr[no] = ENEATTR_NONE;
        EnePts[no] = 1000;
        EneWork0[no] = 0;
        EneWork1[no] = 1;
        EnePat[no] = 100;
        EneCtrlWait = 0;
        EneShotSrc = no;
    }
    private void Ene100Move(int no)
    {
        // EneWork0 counts frames in a 144-frame cycle. The boss rises in two steps while changing
        // frames (at 8 and 16). It is vulnerable and fires from 24 to 79, sinks back at 88 and 96,
        // and hides at 104. At 144 it reappears at a random spot between 24 and 88 and reverses
        // its sideways direction. While hidden, its image is PNG_NONE, so EneCtrl neither damages
        // nor removes it.
        EneWork0[no]++;
        if (EneWork0[no] == 8) {
            EneY[no] -= 16;
            EnePos[no] = 48;
        }
        if (EneWork0[no] == 16) {
            EneY[no] -= 8;
            EnePos[no] = 96;
        }
        if (EneWork0[no] >= 24 && EneWork0[no] < 80) {
            // Steps 8 px every 16 frames within x 0..112, which keeps its 48-pixel width inside
            // the field.
            if ((LoopCnt % 16) == 0) {
                EneX[no] += EneWork1[no] * 8;
                if (EneX[no] < 0) {
                    EneX[no] = 0;
                } else if (EneX[no] > 112) {
                    EneX[no] = 112;
                }
            }
            // Drops HIT while a laser touches it, so a laser damages the boss only every other
            // frame, as with the Ene071 slime.
            if (EneHit[no] >= 4) {
                EneAttr[no] = ENEATTR_ATTACK | ENEATTR_SEARCH | ENEATTR_BOSS;
            } else {
                EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH | ENEATTR_BOSS;
            }
            // Requests a shot every 4th frame. Each bound shot picks up the request when it is
            // free.
            if ((LoopCnt % 4) == 0) {
                EneShotNo = no;
                EneShotWork = RandomGet(-3, 3);
            }
        }
        if (EneWork0[no] == 80) {
            EneAttr[no] = ENEATTR_NONE;
        }
        if (EneWork0[no] == 88) {
            EneY[no] += 8;
            EnePos[no] = 48;
        }
        if (EneWork0[no] == 96) {
            EneY[no] += 16;
            EnePos[no] = 0;
        }
        if (EneWork0[no] == 104) {
            EnePng[no] = PNG_NONE;
        }
        if (EneWork0[no] == 144) {
            EneX[no] = RandomGet(3, 11) * 8;
            EneY[no] = RandomGet(3, 11) * 8;
            EnePng[no] = PNG_PCG_BOSS1;
            EnePos[no] = 0;
            EneWork0[no] = 0;
            EneWork1[no] = -EneWork1[no];
        }
    }

    private void Ene110Set(int no)      //BOSS #2
    {
        EneX[no] = 72;
        EneY[no] = 0 - 16;
        EnePng[no] = PNG_SPR_BOSS2_0;
        EnePos[no] = 0;
        EneSize[no] = 16;
        EneHp[no] = 24;
        EneAttr[no] = ENEATTR_NONE;
        EnePts[no] = 2000;
        EneWork0[no] = 16;
        EneWork1[no] = 0;
        EnePat[no] = 110;
        // Resets the counter that Ene111Set uses, so the first pod is placed on the left.
        EneCtrlWork = 0;
        EneCtrlWait = 0;
        EneShotSrc = no;
    }
    private void Ene110Move(int no)
    {
        // Drops 1 px per frame to y 24 and stays there. EneWork0 counts down. Above 16, the boss
        // moves 3 px per frame and bounces at the edges. From 16 to 1 it holds still. At 0 a new
        // count of 16 to 40 is drawn, and its parity picks the direction. For example, a draw of
        // 33 moves the boss left for 16 frames, then holds it for 17 frames.
        EneY[no]++;
        if (EneY[no] >= 24) {
            EneY[no] = 24;
            if (EneWork0[no] > 0) {
                EneWork0[no]--;
                if (EneWork0[no] > 16) {
                    EneX[no] += EneWork1[no];
                    if (EneX[no] < 0) {
                        EneWork1[no] = 3;
                    } else if (EneX[no] > (160 - 16)) {
                        EneWork1[no] = -3;
                    }
                }
            } else {
                EneWork0[no] = RandomGet(16, 40);
                if ((EneWork0[no] & 1) == 0) {
                    EneWork1[no] = 3;
                } else {
                    EneWork1[no] = -3;
                }
            }
            // The boss becomes hittable only after it has arrived. Without SEARCH, the laser does
            // not aim at it. A shot request goes out every 64 frames.
            EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_BOSS;
            if ((LoopCnt & 0x3F) == 0) {
                EneShotNo = no;
            }
        }
    }

    private void Ene111Set(int no)      //Laser for BOSS #2
    {
        // Pods alternate sides: the first pod after Ene110Set sits 32 px left of slot 0, and later
        // ones 32 px right.
        if (EneCtrlWork == 0) {
            EneWork0[no] = -32;
        } else {
            EneWork0[no] = 32;
        }
        // Takes its position from slot 0, which Ene111Move treats as the Ene110 boss.
        EneX[no] = EneX[0] + EneWork0[no];
        EneY[no] = EneY[0] - 16;
        EnePng[no] = PNG_SPR_BOSS2_1;
        EnePos[no] = 0;
        EneSize[no] = 16;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_NONE;
        EnePts[no] = 0;
        EnePat[no] = 111;
        EneCtrlWork++;
        EneCtrlWait = 0;
        EneShotSrc = no;
    }
    private void Ene111Move(int no)
    {
        // While slot 0 still runs pattern 110, the pod rides 16 px above it, clamped to the field
        // and to y -16. Once the boss has settled, the pod requests a laser every 128 frames. When
        // the boss's pattern changes, the pod sinks 2 px per frame and leaves.
        if (EnePat[0] == 110) {
            EneX[no] = EneX[0] + EneWork0[no];
            if (EneX[no] < 0) {
                EneX[no] = 0;
            } else if (EneX[no] > (160 - 16)) {
                EneX[no] = 160 - 16;
            }
            EneY[no] = EneY[0] - 16;
            if (EneY[no] < (0 - 16)) {
                EneY[no] = 0 - 16;
            }
            if (EneY[0] >= 24) {
                if ((LoopCnt & 0x7F) == 0) {
                    EneShotNo = no;
                }
            }
        } else {
            EneY[no] += 2;
        }
    }

    private void Ene112Set(int no)      //Enemy shot for BOSS #2
    {
        // Even slots cross from the left 8 px per step, and odd slots from the right. The height
        // is between 80 and 112.
        if ((no & 1) == 0) {
            EneX[no] = 0;
            EneWork1[no] = 8;
        } else {
            EneX[no] = 160 - 16;
            EneWork1[no] = -8;
        }
        EneY[no] = RandomGet(10, 14) * 8;
        EnePng[no] = PNG_PCG_ICE;
        EnePos[no] = RandomGet(0, 1) * 16;
        EneSize[no] = 16;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
        EnePts[no] = 0;
        EneWork0[no] = 15 >> RandomGet(0, 2);
        EnePat[no] = 112;
        EneCtrlWait = 8;
    }
    private void Ene112Move(int no)
    {
        // Moves on frames where (LoopCnt & mask) is 0. When it leaves the field, it relaunches
        // from its own edge with a new height, image cell and speed, as long as slot 0 is the
        // Ene110 boss. Otherwise it moves below the screen to be freed.
        if ((LoopCnt & EneWork0[no]) == 0) {
            EneX[no] += EneWork1[no];
            if (EneX[no] < 0 || EneX[no] > (160 - 16)) {
                if (EnePat[0] == 110) {
                    if (EneWork1[no] == 8) {
                        EneX[no] = 0;
                    } else {
                        EneX[no] = 160 - 16;
                    }
                    EneY[no] = RandomGet(10, 14) * 8;
                    EnePos[no] = RandomGet(0, 1) * 16;
                    EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
                    EneWork0[no] = 15 >> RandomGet(0, 2);
                } else {
                    EneY[no] = HEIGHT + 17;
                }
            }
            // A laser touch removes ENEATTR_SEARCH until the next relaunch, so the laser stops
            // choosing this object as a target.
            if (EneHit[no] >= 4) {
                EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK;
            }
        }
    }

    private void Ene120Set(int no)      //BOSS #3
    {
        EneX[no] = 0;
        EneY[no] = 0 - 16;
        EnePng[no] = PNG_PCG_BOSS3;
        EnePos[no] = 0;
        // A full-width boss, 160 px wide, that starts indestructible with EneHp 0 and no SEARCH.
        EneSize[no] = 160;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK;
        EnePts[no] = 3000;
        EneWork0[no] = 0;
        EnePat[no] = 120;
        EneCtrlWait = 48;
    }
    private void Ene120Move(int no)
    {
        // Descends to y 16 in 8 px steps. Once the row has been fully run and it is the only
        // counted slot left, it becomes a 24-point target with every attribute, then keeps sinking
        // 8 px every 8th frame. In the row that spawns it together with Ene071 slimes, which wrap
        // rather than leave, this happens only after those slimes are destroyed.
        if (EneWork0[no] == 0) {
            if ((LoopCnt & 7) == 0) {
                if (EneY[no] < 16) {
                    EneY[no] += 8;
                }
            }
            if (EneCtrlNo == ENE_MAX && EneCtrlCnt <= 1) {
                EneHp[no] = 24;
                EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH | ENEATTR_BIO | ENEATTR_BOSS;
                EneWork0[no] = 1;
            }
        } else {
            if ((LoopCnt & 7) == 0) {
                EneY[no] += 8;
            }
        }
    }

    private void Ene121Set(int no)      //Background for BOSS #3
    {
        // Makes two 48-pixel side pieces cut from the boss image: even slots at x 0 from offset
        // 88, odd slots at x 112 from offset 24. They cannot be destroyed and scroll 8 px every
        // 8th frame.
        if ((no & 1) == 0) {
            EneX[no] = 0;
            EnePos[no] = 88;
            EneSize[no] = 48;
        } else {
            EneX[no] = 16 * 7;
            EnePos[no] = 24;
            EneSize[no] = 48;
        }
        EneY[no] = 0 - 16;
        EnePng[no] = PNG_PCG_BOSS3;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK;
        EnePts[no] = 0;
        EnePat[no] = 121;
        EneCtrlWait = 0;
    }
    private void Ene121Move(int no)
    {
        if ((LoopCnt & 7) == 0) {
            EneY[no] += 8;
        }
    }

    private void Ene130Set(int no)      //BOSS #4
    {
        // Slot 4 is the core, with 72 hit points and the score. The other slots are indestructible
        // body segments. They all start at the same spot (72, 184) with the same motion, so the
        // 16-frame spacing between entries makes them trail one another.
        if (no == 4) {
            EnePos[no] = 0;
            EneHp[no] = 72;
            EnePts[no] = 4000;
        } else {
            EnePos[no] = 16;
            EneHp[no] = 0;
            EnePts[no] = 0;
        }
        EneX[no] = 72;
        EneY[no] = 184;
        EnePng[no] = PNG_PCG_BOSS4;
        EneSize[no] = 16;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH | ENEATTR_BOSS;
        EneWork0[no] = 7;
        EneWork1[no] = 1;
        EneWork2[no] = -1;
        EnePat[no] = 130;
        EneCtrlWait = 16;
        EneShotSrc = no;
    }
    private void Ene130Move(int no)
    {
        // On frames where (LoopCnt & mask) is 0, it moves one 8-pixel step diagonally, reversing x
        // at 0 or 144 and y at 0 or 184. After a vertical bounce the mask becomes 3 when heading
        // down and 7 when heading up, so it moves twice as often on the way down.
        if ((LoopCnt & EneWork0[no]) == 0) {
            EneX[no] += EneWork1[no] * 8;
            if (EneX[no] <= 0 || EneX[no] >= (160 - 16)) {
                EneWork1[no] = -EneWork1[no];
            }
            EneY[no] += EneWork2[no] * 8;
            if (EneY[no] <= 0 || EneY[no] >= (HEIGHT - 8)) {
                EneWork2[no] = -EneWork2[no];
                if (EneWork2[no] == 1) {
                    EneWork0[no] = 3;
                } else {
                    EneWork0[no] = 7;
                }
            }
        }
        // While a laser segment touches a segment, that segment drops SEARCH but stays hittable.
        if (EneHit[no] >= 4) {
            EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_BOSS;
        } else {
            EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH | ENEATTR_BOSS;
        }
        // Requests a shot when within 8 px of the ship's x and more than 32 px above it.
        if (EneX[no] > (MyX[MY_SHIP] - 8) && EneX[no] < (MyX[MY_SHIP] + 8) &&
                    EneY[no] < (MyY[MY_SHIP] - 32)) {
            EneShotNo = no;
        }
        // When slot 4 stops running pattern 130, for example after the core explodes, every
        // segment moves below the screen to be freed.
        if (EnePat[4] != 130) {
            EneY[no] = HEIGHT + 17;
        }
    }

    private void Ene140Set(int no)      //BOSS #5 (Body)
    {
        // These are the defaults that each phase below may override: a 40-pixel body above the
        // screen that is indestructible (EneHp 0), and a mask of 7 so it steps every 8th frame.
        EneY[no] = -56;
        EnePng[no] = PNG_PCG_BOSS5;
        EnePos[no] = 0;
        EneSize[no] = 40;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK;
        EnePts[no] = 5000;
        // Each Ene140 spawn takes the next phase number from EneCtrlWork, 0 to 12.
        EneWork0[no] = EneCtrlWork;
        EneWork1[no] = 7;
        EneWork2[no] = 0;
        EneWork3[no] = 0;
        EnePat[no] = 140;
        // Sets up each phase. Phase 0 sits at the bottom-left with only SEARCH. Phases 1 to 3 are
        // bodies at x 112, 8 and 56. Phase 4 is a searchable body at x 56. Phases 5 and 6 are edge
        // pieces at y 64. Phases 7 and 8 drop under the ship. Phases 9 to 11 have no attributes.
        // Phase 12 uses a slower mask of 15.
        switch (EneWork0[no])
        {
            case 0:
                EneX[no] = 0;
                EneY[no] = HEIGHT - 8;
                EnePos[no] = 24;
                EneSize[no] = 16;
                EneAttr[no] = ENEATTR_SEARCH;
                break;
            case 1:
                EneX[no] = 112;
                break;
            case 2:
                EneX[no] = 8;
                break;
            case 3:
                EneX[no] = 56;
                break;
            case 4:
                EneX[no] = 56;
                EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH;
                break;
            case 5:
                EneX[no] = 0;
                EneY[no] = 16 * 4;
                EnePos[no] = 32;
                EneSize[no] = 8;
                break;
            case 6:
                EneX[no] = 152;
                EneY[no] = 16 * 4;
                EnePos[no] = 0;
                EneSize[no] = 8;
                break;
            case 7:
            case 8:
                // Snaps to the 8-pixel grid two cells left of the ship, clamped to 0..120 so the
                // 40-pixel body stays in the field. A mask of 0 means it moves on every frame. For
                // example, a ship at x 75 gives 75/8 = 9, minus 2, so x 56.
                EneX[no] = (MyX[MY_SHIP] / 8 - 2) * 8;
                if (EneX[no] < 0) {
                    EneX[no] = 0;
                } else if (EneX[no] > 120) {
                    EneX[no] = 120;
                }
                EneWork1[no] = 0;
                EneWork2[no] = 8;
                break;
            case 9:
            case 10:
            case 11:
                EneX[no] = RandomGet(5, 10) * 8;
                EneAttr[no] = ENEATTR_NONE;
                break;
            case 12:
                EneX[no] = 56;
                EneWork1[no] = 15;
                break;
        }
        EneCtrlWork++;
        EneCtrlWait = 0;
        EneShotSrc = no;
    }
    private void Ene140Move(int no)
    {
        // Each phase steps only on frames where (LoopCnt & EneWork1) is 0. EneWork2 is the
        // sub-phase and EneWork3 a step counter.
        if ((LoopCnt & EneWork1[no]) == 0) {
            int p;
            p = EneWork0[no];
            switch (p)
            {
                // Phase 0 climbs 8 px per step until it leaves the top.
                case 0:
                    EneY[no] -= 8;
                    break;
                // Phases 1 to 3 drop to y -16, request a shot on each of five consecutive steps,
                // and then climb away.
                case 1:
                case 2:
                case 3:
                    p = EneWork2[no];
                    switch (p)
                    {
                        case 0:
                            if (EneY[no] < -16) {
                                EneY[no] += 8;
                            } else {
                                EneWork2[no] = 1;
                                EneWork3[no] = 5;
                            }
                            break;
                        case 1:
                            if (EneWork3[no] > 0) {
                                EneWork3[no]--;
                                EneShotNo = no;
                            } else {
                                EneWork2[no] = 2;
                            }
                            break;
                        case 2:
                            EneY[no] -= 8;
                            break;
                    }
                    break;
                // Phase 4 drops to y 56, then switches between x 56 and x 64 every 16 steps. Once
                // the row is exhausted and it is the only counted slot, it falls away.
                case 4:
                    p = EneWork2[no];
                    switch (p)
                    {
                        case 0:
                            if (EneY[no] < 56) {
                                EneY[no] += 8;
                            } else {
                                EneWork2[no] = 1;
                            }
                            break;
                        case 1:
                            EneWork3[no]++;
                            EneWork3[no] &= 0x1F;
                            if (EneWork3[no] < 16) {
                                EneX[no] = 56;
                            } else {
                                EneX[no] = 0 + 16 * 4;
                            }
                            if (EneCtrlNo == ENE_MAX && EneCtrlCnt <= 1) {
                                EneWork2[no] = 2;
                            }
                            break;
                        case 2:
                            EneY[no] += 8;
                            break;
                    }
                    break;
                // Phase 5 counts steps. Steps 1 to 3 widen the left piece from 8 to 24 px by
                // moving the source offset left, steps 22 and 23 narrow it again, and step 24
                // removes it. In between, every 16th frame it requests a shot drifting 0 to 5 px
                // right.
                case 5:
                    EneWork2[no]++;
                    p = EneWork2[no];
                    switch (p)
                    {
                        case 1:
                        case 23:
                            EnePos[no] = 32;
                            EneSize[no] = 8;
                            break;
                        case 2:
                        case 22:
                            EnePos[no] = 24;
                            EneSize[no] = 16;
                            break;
                        case 3:
                            EnePos[no] = 16;
                            EneSize[no] = 24;
                            break;
                        case 24:
                            EneY[no] = HEIGHT + 17;
                            break;
                        default:
                            if ((LoopCnt & 15) == 0) {
                                EneShotNo = no;
                                EneShotWork = RandomGet(0, 5);
                            }
                            break;
                    }
                    break;
                // Phase 6 mirrors phase 5 on the right edge. It grows by moving x left, and its
                // shots drift 0 to 5 px left.
                case 6:
                    EneWork2[no]++;
                    p = EneWork2[no];
                    switch (p)
                    {
                        case 1:
                        case 23:
                            EneX[no] = 152;
                            EneSize[no] = 8;
                            break;
                        case 2:
                        case 22:
                            EneX[no] = 144;
                            EneSize[no] = 16;
                            break;
                        case 3:
                            EneX[no] = 136;
                            EneSize[no] = 24;
                            break;
                        case 24:
                            EneY[no] = HEIGHT + 17;
                            break;
                        default:
                            if ((LoopCnt & 15) == 0) {
                                EneShotNo = no;
                                EneShotWork = RandomGet(-5, 0);
                            }
                            break;
                    }
                    break;
                // Phases 7 and 8 fall by EneWork2 on each step, 8 px per frame at first, until y
                // 144. Then they turn back up.
                case 7:
                case 8:
                    EneY[no] += EneWork2[no];
                    if (EneY[no] >= (16 * 9)) {
                        // Mask 7: the body moves on every eighth frame.
                        EneWork1[no] = 7;
                        EneWork2[no] = -8;
                    }
                    break;
                // Phases 9 to 11 request blaster mode 1 at once, wait 3 steps, then request mode
                // 2. They hold for 8 steps, sliding 8 px toward the ship (within x 0..120) during
                // the last 4, and then leave below the screen.
                case 9:
                case 10:
                case 11:
                    p = EneWork2[no];
                    switch (p)
                    {
                        case 0:
                            EneWork2[no] = 1;
                            EneWork3[no] = 3;
                            EneShotNo = no;
                            EneShotWork = 1;
                            break;
                        case 1:
                            if (EneWork3[no] > 0) {
                                EneWork3[no] -= 1;
                            } else {
                                EneWork2[no] = 2;
                                EneWork3[no] = 8;
                                EneShotNo = no;
                                EneShotWork = 2;
                            }
                            break;
                        case 2:
                            if (EneWork3[no] > 0) {
                                EneWork3[no]--;
                                if (EneWork3[no] < 4) {
                                    if (EneX[no] < MyX[MY_SHIP]) {
                                        EneX[no] += 8;
                                    } else {
                                        EneX[no] -= 8;
                                    }
                                    if (EneX[no] < 0) {
                                        EneX[no] = 0;
                                    } else if (EneX[no] > 120) {
                                        EneX[no] = 120;
                                    }
                                }
                            } else {
                                EneY[no] = HEIGHT + 17;
                            }
                            break;
                    }
                    break;
                // Phase 12 drops to y 32 at one step per 16 frames, then takes 180 hit points and
                // alternates two sub-phases. Sub-phase 1 is a valid laser target for 4 steps and
                // then requests blaster mode 3. Sub-phase 2 drops SEARCH for 16 steps, switches
                // the blaster to mode 0 when its countdown reaches 5, and tracks the ship 8 px per
                // step during the last 12 steps.
                case 12:
                    p = EneWork2[no];
                    switch (p)
                    {
                        case 0:
                            if (EneY[no] < (16 * 2)) {
                                EneY[no] += 8;
                            } else {
                                EneHp[no] = 180;
                                EneWork1[no] = 7;
                                EneWork2[no] = 1;
                                EneWork3[no] = 4;
                            }
                            break;
                        case 1:
                            EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_SEARCH | ENEATTR_BOSS;
                            if (EneWork3[no] > 0) {
                                EneWork3[no] -= 1;
                            } else {
                                EneWork2[no] = 2;
                                EneWork3[no] = 16;
                                EneShotNo = no;
                                EneShotWork = 3;
                            }
                            break;
                        case 2:
                            EneAttr[no] = ENEATTR_HIT | ENEATTR_ATTACK | ENEATTR_BOSS;
                            if (EneWork3[no] > 0) {
                                EneWork3[no]--;
                                if (EneWork3[no] == 5) {
                                    EneShotNo = no;
                                    EneShotWork = 0;
                                }
                                if (EneWork3[no] < 12) {
                                    if (EneX[no] < MyX[MY_SHIP]) {
                                        EneX[no] += 8;
                                    } else {
                                        EneX[no] -= 8;
                                    }
                                    if (EneX[no] < 0) {
                                        EneX[no] = 0;
                                    } else if (EneX[no] > 120) {
                                        EneX[no] = 120;
                                    }
                                }
                            } else {
                                EneWork2[no] = 1;
                                EneWork3[no] = 4;
                            }
                            break;
                    }
                    break;
            }
        }
    }

    private void Ene141Set(int no)      //BOSS #5 (Blaster)
    {
        EneX[no] = 0;
        EneY[no] = 0;
        EnePng[no] = PNG_NONE;
        EnePos[no] = 0;
        EneSize[no] = 0;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT;
        EnePts[no] = 0;
        // A blaster bound to the Ene140 body that was last set up, through EneShotSrc. It stays
        // hidden until a mode is requested.
        EneWork0[no] = EneShotSrc;
        EneWork1[no] = 0;
        EnePat[no] = 141;
        EneCtrlWait = 0;
    }
    private void Ene141Move(int no)
    {
        int src;
        src = EneWork0[no];
        // Takes any request from its source, even while already shown. The mode is kept in
        // EneWork1, and modes 2 and above play the blaster sound.
        if (EneShotNo == src) {
            EnePng[no] = PNG_PCG_BLASTER;
            EnePos[no] = 0;
            EneSize[no] = 40;
            EneWork1[no] = EneShotWork;
            EneShotNo = -1;
            if (EneWork1[no] >= 2) {
                WavPlay(WAV_BLASTER, WAV_BLASTER);
            }
        }
        // While the source is still pattern 140, the blaster follows its x. Mode 0 hides it. Mode
        // 1 alternates y between -200 and -192 every two frames. Mode 2 overlaps the body's bottom
        // edge by 8 px. Mode 3 sits directly below the body. When the source's pattern changes,
        // the blaster removes itself.
        if (EnePat[src] == 140) {
            EneX[no] = EneX[src];
            switch (EneWork1[no])
            {
                case 0:
                    EnePng[no] = PNG_NONE;
                    break;
                case 1:
                    if ((LoopCnt & 2) == 0) {
                        EneY[no] = -200;
                    } else {
                        EneY[no] = -192;
                    }
                    break;
                case 2:
                    EneY[no] = EneY[src] + ResPng[EnePng[src]].Height - 8;
                    break;
                case 3:
                    EneY[no] = EneY[src] + ResPng[EnePng[src]].Height;
                    break;
            }
        } else {
            EneY[no] = HEIGHT + 17;
            EnePng[no] = PNG_PCG_BLASTER;
        }
    }

    private void Ene150Set(int no)      //Light Thorn #1
    {
        EneX[no] = 0;
        EneY[no] = 0;
        EnePng[no] = PNG_NONE;
        EnePos[no] = 0;
        EneSize[no] = 0;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT;
        EnePts[no] = 0;
        EneWork0[no] = EneShotSrc;
        EneWork1[no] = 0;
        EnePat[no] = 150;
        EneCtrlWait = 0;
    }
    private void Ene150Move(int no)
    {
        int src;
        src = EneWork0[no];
        // Uses the same binding and launch rule as Ene051Move, with the enemy-shot image and no
        // launch sound.
        if ((EneShotNo == src) && (EnePng[src] != PNG_NONE) && (EnePng[no] == PNG_NONE)) {
            EneX[no] = EneX[src] + (EneSize[src] / 2) - 8;
            EneY[no] = EneY[src] + (ResPng[EnePng[src]].Height / 2) - 8;
            EnePng[no] = PNG_SPR_ENESHOT;
            EnePos[no] = 0;
            EneSize[no] = 16;
            EneWork1[no] = EneShotWork;
            EneShotNo = -1;
        }
        if (EnePng[no] != PNG_NONE) {
            EneX[no] += EneWork1[no];
            EneY[no] += 3;
            // The shot drops 3 px per frame with the requested drift. It hides when it touches the
            // ship (EneHit 0) or leaves the field.
            if ((EneHit[no] == MY_SHIP) || (EneX[no] + EneSize[no] < 0) || ( 
                      EneX[no] > 160) || (EneY[no] > HEIGHT)) {
                EnePng[no] = PNG_NONE;
            }
        } else {
            if (EnePat[src] == -1) {
                EneY[no] = HEIGHT + 17;
                EnePng[no] = PNG_SPR_ENESHOT;
            }
        }
    }

    private void Ene151Set(int no)      //Light Thorn #2
    {
        EneX[no] = 0;
        EneY[no] = 0;
        EnePng[no] = PNG_NONE;
        EnePos[no] = 0;
        EneSize[no] = 0;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT;
        EnePts[no] = 0;
        EneWork0[no] = EneShotSrc;
        EnePat[no] = 151;
        EneCtrlWait = 0;
    }
    private void Ene151Move(int no)
    {
        int src;
        src = EneWork0[no];
        if ((EneShotNo == src) && (EnePng[src] != PNG_NONE) && (EnePng[no] == PNG_NONE)) {
            EneX[no] = EneX[src] + (EneSize[src] / 2) - 8;
            EneY[no] = EneY[src] + (ResPng[EnePng[src]].Height / 2) - 8;
            EnePng[no] = PNG_SPR_ENELASER;
            EnePos[no] = 0;
            EneSize[no] = 16;
            EneShotNo = -1;
        }
        // The laser ignores the drift and falls 6 px per frame. Hitting the ship does not stop it,
        // and it is freed together with its source like the other shots.
        if (EnePng[no] != PNG_NONE) {
            EneY[no] += 6;
            if (EneY[no] > HEIGHT) {
                EnePng[no] = PNG_NONE;
            }
        } else {
            if (EnePat[src] == -1) {
                EneY[no] = HEIGHT + 17;
                EnePng[no] = PNG_SPR_ENELASER;
            }
        }
    }

    private void Ene152Set(int no)      //Light Thorn (Opposite) #3
    {
        EneX[no] = 0;
        EneY[no] = 0;
        EnePng[no] = PNG_NONE;
        EnePos[no] = 0;
        EneSize[no] = 0;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_HIT;
        EnePts[no] = 0;
        EneWork0[no] = EneShotSrc;
        EnePat[no] = 152;
        EneCtrlWait = 0;
    }
    private void Ene152Move(int no)
    {
        int src;
        src = EneWork0[no];
        if ((EneShotNo == src) && (EnePng[src] != PNG_NONE) && (EnePng[no] == PNG_NONE)) {
            EneX[no] = EneX[src] + (EneSize[src] / 2) - 8;
            EneY[no] = EneY[src] + (ResPng[EnePng[src]].Height / 2) - 8;
            EnePng[no] = PNG_SPR_ENELASER;
            // Same as Ene151, except it uses cell 16 of the laser image and plays the laser sound
            // on launch.
            EnePos[no] = 16;
            EneSize[no] = 16;
            EneShotNo = -1;
            WavPlay(WAV_LASER, WAV_LASER);
        }
        if (EnePng[no] != PNG_NONE) {
            EneY[no] += 6;
            if (EneY[no] > HEIGHT) {
                EnePng[no] = PNG_NONE;
            }
        } else {
            if (EnePat[src] == -1) {
                EneY[no] = HEIGHT + 17;
                EnePng[no] = PNG_SPR_ENELASER;
            }
        }
    }


    private void Ene160Set(int no)      //Enemy bomb #1
    {
        // Centres the 16x16 explosion on the old object, using its width and the height of its old
        // image; that is why EnePng is replaced only afterwards. For example, a 24-pixel core at x
        // 40 ends up at 40 + 12 - 8 = 44.
        EneX[no] += (EneSize[no] / 2) - 8;
        EneY[no] += (ResPng[EnePng[no]].Height / 2) - 8;
        EnePng[no] = PNG_SPR_ENEBOMB;
        EnePos[no] = 0;
        EneSize[no] = 16;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_NONE;
        EnePts[no] = 0;
        EnePat[no] = 160;
        WavPlay(WAV_BOMB, WAV_BOMB);
    }
    private void Ene160Move(int no)
    {
        // Falls 3 px per frame while stepping one cell every second frame. After cell 48 it moves
        // below the screen, so EneCtrl frees the slot and the row can advance.
        EneY[no] += 3;
        if ((LoopCnt & 1) == 0) {
            if (EnePos[no] < 48) {
                EnePos[no] += 16;
            } else {
                EneY[no] = HEIGHT + 17;
            }
        }
    }

    private void Ene161Set(int no)      //Enemy bomb #2
    {
        EneX[no] += (EneSize[no] / 2) - 8;
        EneY[no] += (ResPng[EnePng[no]].Height / 2) - 8;
        EnePng[no] = PNG_SPR_ENEBOMB;
        EnePos[no] = 0;
        EneSize[no] = 16;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_NONE;
        // Remembers the centre point. Fifteen more bursts follow the first one.
        EneWork0[no] = EneX[no];
        EneWork1[no] = EneY[no];
        EneWork2[no] = 15;
        EnePts[no] = 0;
        EnePat[no] = 161;
        WavPlay(WAV_BOMB, WAV_BOMB);
    }
    private void Ene161Move(int no)
    {
        // Each frame the burst jumps to a random spot within 16 px of the centre, in 4-pixel
        // steps, clamped to the field, and advances one cell. Each time cell 48 is reached, a new
        // burst starts with the sound: 16 bursts of 4 cells, about 64 frames in all.
        EneX[no] = EneWork0[no] + (RandomGet(-4, 4) * 4);
        if (EneX[no] < 0) {
            EneX[no] = 0;
        } else if (EneX[no] > 160 - 16) {
            EneX[no] = 160 - 16;
        }
        EneY[no] = EneWork1[no] + (RandomGet(-4, 4) * 4);
        if (EneY[no] < 0) {
            EneY[no] = 0;
        } else if (EneY[no] > HEIGHT) {
            EneY[no] = HEIGHT;
        }
        if (EnePos[no] < 48) {
            EnePos[no] += 16;
        } else {
            if (EneWork2[no] > 0) {
                EneWork2[no]--;
                EnePos[no] = 0;
                WavPlay(WAV_BOMB, WAV_BOMB);
            } else {
                EneY[no] = HEIGHT + 17;
            }
        }
    }

    private void Ene170Set(int no)      //Title
    {
        // Shows the title text and the full-width title image. The slot stays alive, and so holds
        // the first row, until a start key is pressed.
        TextNo = TEXT_TITLE;
        EneX[no] = 0;
        EneY[no] = 48;
        EnePng[no] = PNG_PCG_TITLE;
        EnePos[no] = 0;
        EneSize[no] = 160;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_NONE;
        EnePts[no] = 0;
        EnePat[no] = 170;
        EneCtrlWait = 0;
    }
    private void Ene170Move(int no)
    {
        bool start;

        start = false;
        // Fire starts from stage 1. F5 keeps the stage reached earlier, which the next row's
        // Ene004Set jumps to. Clearing KEY_ON_FIRE while KEY_HOLD_FIRE stays set means the press
        // that started the game does not steer the ship until the button is pressed again.
        if ((KeyFlag & KEY_ON_FIRE) != KEY_OFF) {
            KeyFlag &= ~KEY_ON_FIRE;
            ParamStage = PARAMSTAGE_INIT;
            start = true;
        }
        if ((KeyFlag & KEY_ON_SKIP) != KEY_OFF) {
            KeyFlag &= ~KEY_ON_SKIP;
            start = true;
        }
        if (start) {
            ParamScore = PARAMSCORE_INIT;
            TextNo = TEXT_NONE;
            // Moving past HEIGHT frees the slot in EneCtrl, which releases the row.
            EneY[no] = 209;
            WavPlay(WAV_START, WAV_START);
        }
    }

    private void Ene180Set(int no)      //Invasion #1
    {
        EneX[no] = 64;
        EneY[no] = 0 - 16 * 2;
        EnePng[no] = PNG_PCG_EARTH;
        EnePos[no] = 0;
        EneSize[no] = 32;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_NONE;
        EnePts[no] = 0;
        EnePat[no] = 180;
        EneCtrlWait = 80 * 3;
    }
    private void Ene180Move(int no)
    {
        // The image sinks 8 px every 16 frames and stops at y 80. The entry's long wait keeps the
        // next column back meanwhile.
        if ((LoopCnt & 15) == 0) {
            if (EneY[no] < 80) {
                EneY[no] += 8;
            }
        }
    }

    private void Ene181Set(int no)      //Invasion #2
    {
        EneX[no] = (16 * 4) + 8;
        EneY[no] = 0 - 16;
        EnePng[no] = PNG_SPR_LIGHT;
        EnePos[no] = 0;
        EneSize[no] = 16;
        EneHp[no] = 0;
        EneAttr[no] = ENEATTR_NONE;
        EneWork0[no] = 0;
        EneWork1[no] = 0;
        EnePts[no] = 0;
        EnePat[no] = 181;
        EneCtrlWait = 0;
    }
    private void Ene181Move(int no)
    {
        // Phase 0 waits for the ship's exit, giving it climb speed 8 and the jet sound once. When
        // MyShipPat is no longer EXIT, because it became plain SET after leaving the top, it waits
        // 64 frames. It then descends 1 px per frame to y 68 while animating, adding 32 to the
        // cell from y 24. It shows cell 0 for 6 frames and cell 32 for 6, hides, and after 48 more
        // frames starts the 333-frame ending hold.
        switch (EneWork0[no])
        {
            case 0:
                if (MyShipPat == MYSHIPPAT_EXIT) {
                    if (MyShipWork == 0) {
                        MyShipWork = 8;    //speed
                        WavPlay(WAV_JET, WAV_JET);
                    }
                } else {
                    EneWork0[no] = 1;
                    EneWork1[no] = 64;
                }
                break;
            case 1:
                if (EneWork1[no] > 0) {
                    EneWork1[no] -= 1;    //wait
                } else {
                    EneWork0[no] = 2;
                }
                break;
            case 2:
                EnePos[no] = ((LoopCnt >> 1) & 1) * 16;
                if (EneY[no] >= 24) {
                    EnePos[no] += 32;
                }
                if (EneY[no] < 68) {
                    EneY[no] += 1;
                } else {
                    EneWork0[no] = 3;
                    EneWork1[no] = 12;
                }
                break;
            case 3:
                if (EneWork1[no] > 0) {
                    EneWork1[no] -= 1;
                    if (EneWork1[no] >= 6) {
                        EnePos[no] = 0;
                    } else {
                        EnePos[no] = 32;
                    }
                } else {
                    EnePng[no] = PNG_NONE;
                    EneWork0[no] = 4;
                    EneWork1[no] = 48;    //wait
                }
                break;
            case 4:
                if (EneWork1[no] > 0) {
                    EneWork1[no] -= 1;
                } else {
                    TextNo = TEXT_ENDING;
                    LoopSeq = LOOP_GAMEOVER;
                    LoopCnt = 333;
                    WavPlay(WAV_OVER, WAV_OVER);
                }
                break;
        }
    }

    private void Ene250Set(int no)      //wait
    {
        // A pure delay of eight frames before the next column, with no object created.
        EneCtrlWait = 8;
    }
    private void Ene250Move(int no)
    {
    }

    private void Ene255Set(int no)
    {
        // Ends the run and returns to LOOP_INIT, whose EneInit rewinds the script to the title
        // row. The score and stage stay as they were for the title screen.
        LoopSeq = LOOP_INIT;
    }
    private void Ene255Move(int no)
    {
    }


    //==========================================
    //  Hit Check
    //==========================================
    private void HitCheck()
    {
        int i;
        int j;

        // Clears all results first, so slots that are hidden or lack ENEATTR_HIT keep -1.
        i = ENE_MAX - 1;
        while (i >= 0)
        {
            EneHit[i] = -1;
            i--;
        }

        // Tests every visible ship, shot and laser object against every enemy. My box is shrunk by
        // HitPad on each side and must strictly overlap the enemy's full image box. The ship's
        // box, for example, is 16 - 2*8 = 0 wide, so it collides only when an enemy spans x = MyX
        // + 8 strictly inside itself. Both loops run downward, so the lowest-numbered overlapping
        // enemy ends up in MyHit, and the lowest my index ends up in EneHit, with the ship winning
        // over shots.
        j = MY_LASER_3;
        while (j >= MY_SHIP)
        {
            MyHit[j] = -1;

            // Skips hidden objects, since PNG_NONE is below PNG_SPR, as well as the bomb and
            // hit-flash images.
            if (MyPng[j] < PNG_SPR ||
                    MyPng[j] > PNG_SPR_MYLASER_2) {
                j--;
                continue;
            }
            i = ENE_MAX - 1;
            while (i >= 0)
            {
                if (EnePng[i] == PNG_NONE) {
                    ;
                } else if ((EneAttr[i] & ENEATTR_HIT) == 0) {
                    ;
                } else if (MyX[j] + MySize[j] - HitPad[j] 
                                                    <= EneX[i]) {
                    ;
                } else if (MyX[j] + HitPad[j] 
                                    >= EneX[i] + EneSize[i]) {
                    ;
                } else if (MyY[j] + ResPng[MyPng[j]].Height - HitPad[j] 
                                                    <= EneY[i]) {
                    ;
                } else if (MyY[j] + HitPad[j] 
                                    >= EneY[i] + ResPng[EnePng[i]].Height) {
                    ;
                } else {
                    MyHit[j] = i;
                    EneHit[i] = j;
                }
                i--;
            }
            j--;
        }
    }


    //==========================================
    //  Score
    //==========================================
    private void ScoreAdd(int pts)
    {
        // Clamps the score at 999999, the largest value the six HUD digits can show.
        ParamScore += pts;
        if (ParamScore > PARAMSCORE_MAX) {
            ParamScore = PARAMSCORE_MAX;
        }
    }
}
}
