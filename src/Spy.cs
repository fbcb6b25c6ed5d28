/*
 * Records user actions as Act records and reports them to a remote service through
 * AuthorizationController. Inform clones a static Act template, stamps the time and user key,
 * fills its arguments and appends it to the static Storage list. It then calls SendAct on the
 * singleton instance and notifies Listener. SendAct chooses an endpoint and body from the act
 * name, keeps the current mission in SendArg, and scans Storage backward to find compound
 * patterns, which it reports as extra action keys through SendHash. FSH swaps mission and item
 * names for codes from a table that Awake builds, so Awake must run before any act is sent.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;


/**
  * Логирование пользовательских действий в системе
*/
public class Spy : Singleton<Spy>
{
   // Отправлять лог на сервер непосредственно при вызове (в реальном времени)
    private static bool SendAtRealTime = true;
    
    // Хранилище перед отправкой
    [HideInInspector] public static List<Act> Storage = new List<Act>();
    
    // Виды статусов выполнения действий
    public static string Success = "success";
    /// <summary>
    /// These strings become the last argument of ItemApply, so they appear in action keys such as
    /// ItemApply:Knife:Tusk-SN:not success that are matched against FSH_source.
    /// </summary>
    public static string NotSuccess = "not success";
   
    // Методы api
    private enum Methods { Get, Post, Put};

    // типы сообщений для передачи на сервер
    public enum MessagesType { commonText, help, message, collectionMessage};
    
    /// <summary>
    /// Mission context kept between SendAct calls. Mission is the name from the latest
    /// MissionStart, MissionFinish or MissionBreak. MissionN is 1, 2 or 3, by the position of that
    /// name in MissionData.
    /// </summary>
    struct SendArgs {
       public string Mission;
       public int MissionN;
    }
    /// <summary>
    /// Starts with a null Mission and a MissionN of 0 until the first mission status act arrives.
    /// </summary>
    SendArgs SendArg;
    /// <summary>
    /// Counts LookInfo acts of type commonText or collectionMessage. SendAct resets it to 0 on
    /// every mission start, finish and break.
    /// </summary>
    int StatInfoLooks=0;
    
    // Объявление действия
    [Serializable]
    public class Act
    {
        public string ActName; // Тип или код действия
        /// <summary>
        /// Argument values are reachable only through the indexer, and the output methods read only
        /// the first Args of them.
        /// </summary>
        private string ArgA, ArgB, ArgC; // значения аргументов
        public string ArgAName, ArgBName, ArgCName; // имена аргументов
        /// <summary>
        /// Number of meaningful arguments. Inform compares it with the count passed in, and every
        /// output method loops from 0 to Args-1; the indexer knows only three slots, so any index
        /// past 2 reads as null.
        /// </summary>
        public int   Args;  // кол-во аргументов
        
        // отметка для определения тяжёлых действий
        public DateTime ActTime;
        // ид пользователя
        public string UserId;

        /// <summary>
        /// Static templates, one for each kind of action. Inform works on a clone and never writes
        /// to these, so their argument values stay as declared.
        /// </summary>
        public static Act SystemStart = new Act() { ActName = "SystemStart",  Args = 1,  ArgAName = "PlatformInfo"};
        public static Act LogOn =       new Act() { ActName = "LogOn",        Args = 1,  ArgAName = "UserLogin"};
        public static Act LogOff =      new Act() { ActName = "LogOff",       Args = 1,  ArgAName = "UserLogin"};

        /// <summary>
        /// These three switch SendAct to the mission status endpoint. MissionStart also marks the
        /// point where the backward scans over Storage stop.
        /// </summary>
        public static Act MissionStart =  new Act() { ActName = "MissionStart",   Args = 2,  ArgAName = "MissionName", ArgBName = "AtYear" };
        public static Act MissionFinish = new Act() { ActName = "MissionFinish",  Args = 2,  ArgAName = "MissionName", ArgBName = "AtYear"};
        public static Act MissionBreak =  new Act() { ActName = "MissionBreak",   Args = 2,  ArgAName = "MissionName", ArgBName = "AtYear"};

        /// <summary>
        /// The argument is the location name: Detect_GoByCompass compares it with its list, and
        /// SendAct looks it up in LocationsData.
        /// </summary>
        public static Act LocationGo =    new Act() { ActName = "LocationGo",     Args = 1,  ArgAName = "LocationName"};

        public static Act ItemUse =       new Act() { ActName = "ItemUse",        Args = 1,  ArgAName = "ItemName"};
        /// <summary>
        /// All three arguments enter ToHASH because none of their names starts with an underscore,
        /// giving keys such as ItemApply:Stick:Zaval-SN:success.
        /// </summary>
        public static Act ItemApply =     new Act() { ActName = "ItemApply",      Args = 3,  ArgAName = "ItemName", ArgBName = "ApplyOn", ArgCName = "Success"  };
        public static Act ItemTake =      new Act() { ActName = "ItemTake",       Args = 2,  ArgAName = "ItemName", ArgBName = "TakeFrom" };
        public static Act ItemPutOff =    new Act() { ActName = "ItemPutOff",     Args = 2,  ArgAName = "ItemName", ArgBName = "PutTo" };
        /// <summary>
        /// ItemCollect, TaskCompleted, ItemApply, LookDiary and Report are all sent as action keys
        /// built by ToHASH.
        /// </summary>
        public static Act ItemCollect =   new Act() { ActName = "ItemCollect",    Args = 2,  ArgAName = "ItemName", ArgBName = "ColItemID" };

        public static Act ItemPressed =   new Act() { ActName = "ItemPressed",    Args = 1,  ArgAName = "ItemName"};
        /// <summary>
        /// Gives keys such as LookDiary:1:4, built from the mission ID and the count.
        /// </summary>
        public static Act LookDiary =     new Act() { ActName = "LookDiary",      Args = 2,  ArgAName = "MissionID", ArgBName = "Count"};
        /// <summary>
        /// Argument names that start with an underscore, like _MessageText and _TaskName, are still
        /// written to JSON but left out of ToHASH, so free text never changes an action key.
        /// </summary>
        public static Act LookInfo =      new Act() { ActName = "LookInfo",       Args = 3,  ArgAName = "MessageCode", ArgBName = "MessagesType",ArgCName = "_MessageText" };
        public static Act TaskCompleted = new Act() { ActName = "TaskCompleted",  Args = 2,  ArgAName = "TaskID", ArgBName = "_TaskName" };
        public static Act Report =        new Act() { ActName = "Report",         Args = 2,  ArgAName = "TaskID", ArgBName = "AnswerIDs" };

        //----------------------------
        public string this[int i]
        {
            // Maps 0, 1 and 2 to ArgA, ArgB and ArgC. Reading any other index returns null, and
            // writing it is silently ignored.
            get {
                return i == 0 ? ArgA :
                      (i == 1 ? ArgB :
                      (i == 2 ? ArgC : (String)null));
            }
            set { 
                // These are separate ifs, but at most one can match because i holds a single
                // value.
                if (i == 0) ArgA = value;
                if (i == 1) ArgB = value;
                if (i == 2) ArgC = value;
            }
        }

        //----------------------------
        public string ArgName(int i)
        {
            // Uses the same index mapping as the indexer, but returns argument names.
            return i == 0 ? ArgAName :
                  (i == 1 ? ArgBName :
                  (i == 2 ? ArgCName : (String)null));
        }
        
        //----------------------------
        public override string ToString()
        {
            // Rich-text view for display: the bold act name, or "Act" when the name is null, then
            // one name = value line for each argument.
            string m = ActName != null ? "<b>||"+ActName+"</b>||" : "Act";
            for (int i=0; i<Args; i++) {
              m += "\n<b>||"+ArgName(i)+"||</b> = "+this[i] ;
            }
            return m;
        }
        
        //----------------------------
        /**
        * Форматированный вывод в строку
        */
        public string ToCompactString()
        {
            // Joins the act name and every argument value with colons. For example, TaskCompleted
            // with M1B0 and a task name gives TaskCompleted:M1B0:<name>. SaveActs and the
            // GoByCompass check use this form.
            string m = ActName != null ? ActName : "UnknownAct";
            for (int i=0; i<Args; i++) {
              m += ":" + this[i] ;
            }
            return m;
        }

        //----------------------------
        /**
         * Сокращенный когд для хэширования
        */
        public string ToHASH()
        {
            // Like ToCompactString, but skips arguments whose name starts with an underscore:
            // TaskCompleted with M1A1 and a name yields TaskCompleted:M1A1, a key in FSH_source.
            // ArgName must be non-null for every index below Args.
            string m = ActName != null ? ActName : "UnknownAct";
            for (int i=0; i<Args; i++) 
               if (!ArgName(i).StartsWith("_")) 
                 m += ":" + this[i] ;
            return m;
        }
        
        //----------------------------
        /**
        * JSON формат
        */
        public string ToJSON() {
          // Builds a JSON object by hand. It holds Act, ActTime as DateTime ticks, UserId, and one
          // member for each argument, named by ArgName. Double quotes in a value become single
          // quotes before JsonWriter.Serialize quotes it.
          string m = "{ \r\n\"Act\" : \"" + ActName + "\",\r\n\"ActTime\" : " + ActTime.Ticks + ",\r\n\"UserId\" : \"" + UserId + "\"";
          for (int i=0; i<Args; i++) {
            m += ",\r\n";
            m += "\"" + ArgName(i) + "\":" + JsonWriter.Serialize(this[i].Replace('"','\''));
          }
          m += "\r\n}";
          return m;
        }
        
        
        /// <summary>
        /// Same as ToJSON without UserId. SendAct posts this as the default body to the general
        /// endpoint.
        /// </summary>
        public string ToJSONshort() {
          string m = "{ \r\n\"Act\" : \"" + ActName + "\",\r\n\"ActTime\" : " + ActTime.Ticks;
          for (int i=0; i<Args; i++) {
            m += ",\r\n";
            m += "\"" + ArgName(i) + "\":" + JsonWriter.Serialize(this[i].Replace('"','\''));
          }
          m += "\r\n}";
          return m;
        }


        public Act Clone()
        {
            // A shallow copy is enough because every field is a string, an int or a DateTime.
            return (Act) MemberwiseClone();
        }
    }
    // Слушатель записей
    [field: HideInInspector]
    public static event Action<Act> Listener;

    static void ArgumentCountError()
    {
        // Only logs the problem; Inform carries on with the mismatched arguments.
        Debug.LogError("Неправильное кол-во аргументов в Spy.Add");
    }
    
    
    /**
    * Записать и обработать действие
    */
    public static void Inform(Act act, params string[] args)
    {
        // A count mismatch is only logged. Arguments past index 2 are dropped by the indexer, and
        // missing ones keep the values copied from the template.
        if (act.Args != args.Length) ArgumentCountError();
        // Works on a clone so the shared static template keeps no values from this call.
        act = act.Clone();

        // метка времени
        act.ActTime = DateTime.Now;
        // метка УИД пользователя
        act.UserId = Singleton<AuthorizationController>.inst.UserKey;
        // прочие параметры
        for (int i = 0; i < args.Length; i++)
            act[i] = args[i];

        // The act is stored before SendAct runs, so the backward scans in SendAct see it as the
        // newest entry.
        Storage.Add(act);
        // SendAtRealTime is private and is assigned nowhere else in this class, so every Inform
        // call sends at once through the singleton instance.
        if (SendAtRealTime)
            Singleton<Spy>.inst.SendAct(act);

        // Subscribers receive the stored clone after SendAct has returned.
        if (Listener != null)
            Listener(act);
    }
    
    // дамп накопленной информации
    public static void SaveActs()
    {
        // Writes every stored act in compact form, each followed by an empty line, to Spy.log
        // relative to the working directory. Any earlier file is replaced.
        Debug.Log("Spy: preparing to save log");
        System.Text.StringBuilder s = new System.Text.StringBuilder();
        foreach (Act d in Storage)
        {
            s.AppendLine(d.ToCompactString());
            s.AppendLine();
        }
        System.IO.File.WriteAllText("Spy.log", s.ToString());
        Debug.Log("Spy: log saved to Spy.log");
    }
    
    //---------------------------------------
    // серверная часть
    
    /**
     * Строит строку в формате json из пар ключ-значение
    */
    string JSON(params object[] args)
    {
        // Takes alternating keys and values: JSON("status", 1) gives {\r\n"status":1\r\n}. Keys
        // are cast to string. String values are wrapped in double quotes, and any other value is
        // written with ToString.
        string S = string.Empty;
        for (int i=0; i<args.Length; i+=2) {
          if (i!=0) S += ",\r\n";
          string v = args[i+1] is string ? ('"'+(string)args[i+1]+'"') : args[i+1].ToString();
          S += '"'+(string)args[i]+'"'+":" + v;
        }
        return "{\r\n" + S + "\r\n}";
    }

    /// <summary>
    /// Filled by Awake from FSH_source: each key is the first item of a triple and its value is the
    /// third. It stays null until Awake runs, and FSH depends on it.
    /// </summary>
    static Dictionary<string, string> FSH_table;

    
    // Таблица соответствий хэшей действий
    // вручную обновить из списка действий
    // чтобы сформировать словарь(защита от дурака)
    // Ключ, описание, хэш - 32 символа
    private static string[] FSH_source = new string[]{
        "Спасение",                                                                                                                     string.Empty, "eb80ff1c4a8c90b59f45f20023f637f6",
         "Заполнение отчёта после миссии 1",                                                                                            string.Empty, "01f6b0dd31d3f7be0dc2bbe3d4084be6",
     "Расследование массового вымирания",                                                                                               string.Empty, "b1c9f36b3f2ba1452290c76d35e2f1d1",
         "Заполнение отчёта после миссии 2",                                                                                            string.Empty, "4e248b6c1328360bf6574600a8de335b",
              "Охота за ДНК",                                                                                                           string.Empty, "41d08ded081f2da774bbb22b208e421b",
         "Заполнение отчёта после миссии 3",                                                                                            string.Empty, "cef72d5155fa4b824236f160b06f2193",
         "Базальт",                                                                                                                     string.Empty, "aeecb085effd3049f72e3922382aec5f",
         "Андезит",                                                                                                                     string.Empty, "725da5cdf8a36ea53f2c3da843d80544",
         "Гейзерит",                                                                                                                    string.Empty, "18400f4c3ecf3e217a81458684ba1b21",
         "Губка",                                                                                                                       string.Empty, "cff198aba1eeeeacc114e4e10bed7656",
         "Гидра",                                                                                                                       string.Empty, "3f077ea2eb4c0d8cb1a0946f4755b7c7",
         "Сприггина",                                                                                                                   string.Empty, "e3cc0bcab1432da9023ede529bd6b371",
         "Плоский червь",                                                                                                               string.Empty, "a37853b2c7818f7beed020dbcdbaf7c8",
         "Строматолиты",                                                                                                                string.Empty, "418707ec153fd4c723d39fed92495d33",
         "Цианобактерии",                                                                                                               string.Empty, "aeae86207c4d6f2d61354768cb75e56f",
         "Вукланический газ",                                                                                                           string.Empty, "ca9eea6300fd51fb261b6a39e6e532a4",
        "ItemApply:Stick:Zaval-SN:success",                                                                                            "Выбор штанги шасси для разбора завала",                                                                                                                                                                               "1abc61c4f89e1c355cbed73390792a31",
        "ItemApply:IsolatedStick:Энергетический модуль:success",                                                                       "Выбор изоленты и штанги",                                                                                                                                                                                             "b3f25d8f25264f42c0a88c977d15289e", 
        "ItemApply:Cat:Энергетический модуль:success",                                                                                 "Выбор кошки что б достать энерго модуль (объединение молотка и провода)",                                                                                                                                             "74adf52376644952ced677e807becc93", 
        "Report:Протерозойская:повышенный магнитный фон",                                                                              "Выбор - повышенный магнитный фон",                                                                                                                                                                                    "cc1b3994175309c2ad3a95d8e26475a4", 
        "Report:Протерозойская:наводящие электро-магнитные помехи",                                                                    "Выбор - наводящие электромагнитные помехи",                                                                                                                                                                           "e3c5816234d5297db6018e03cb8e4511", 
        "Золото",                                                                                                                      string.Empty, "c880d7cd34a443d7b53a6edd1b0e3553",
        "Алмаз",                                                                                                                       string.Empty, "a1f6476696c26d027f5e7bbd07ca8ff6",
        "Триконодонт",                                                                                                                 string.Empty, "473f0b38d9fea5cd14d10b7cd4501b35",
        "Шишка секвойи",                                                                                                               string.Empty, "adb01908093dc038abe3c90467efc74d",
        "Богомол",                                                                                                                     string.Empty, "88a8016f9bea4c828ce0d9c864c891f3",
        "Серебряный карась",                                                                                                           string.Empty, "75abefa11826254458b4e6d4808bc9b6",
        "Смола",                                                                                                                       string.Empty, "dc6557b78ce7203c7528b28e6c07d5aa",
        "Озёрная вода",                                                                                                                string.Empty, "fbecbc82a6fdf32abc2e0dcc6d753554",
        "Муравьиная кислота",                                                                                                          string.Empty, "1a3e5041019ff189705719e77b94e96b",
        "Медь",                                                                                                                        string.Empty, "31bee57067b19eb9b14e6012f829c071",
        "Торф",                                                                                                                        string.Empty, "056a5f3042739c5286b19505dafc5e0e",
        "Кремень",                                                                                                                     string.Empty, "b0d36f5b3b70a42fd0ec508faa3d8528",
        "Шерсть мамонта",                                                                                                              string.Empty, "66c5f0455c16b4762acb78a2f2cf7630",
        "Дурман обыкновенный",                                                                                                         string.Empty, "4cf3951d29816323d504babf63ab7e84",
        "Ежевика обыкновенная",                                                                                                        string.Empty, "19d3230206e2c4ec6fbc448663ad12b0",
        "Снег",                                                                                                                        string.Empty, "78efc1fd75d273aca91da055d9e0c52f",
        "Дым",                                                                                                                         string.Empty, "06280214af2e5d31ee2a0130634a392e",
        "Осколок кости мамонта",                                                                                                       string.Empty, "b2efa9328c8e57f7c41598d63ade998a",
        "ItemApply:Shell:ManAgressive-SN:success",                                                                                     "Использование ракушки",                                                                                                                                                                                               "02ef3c6a89d79155241a5503f223b4ab",
        "ItemApply:Zippo:ManAgressive-SN:success",                                                                                     "Использование зажигалки",                                                                                                                                                                                             "72cc3aafcbbef146395b96ce77290949",
        "ItemApply:Ballon:ManAgressive-SN:success",                                                                                    "Использование балончика с краской",                                                                                                                                                                                   "9ed7f8b976a419be562987e393391151",
        "ItemApply:Med:ManIll-SN:success",                                                                                             "Использование аптечки на раненом охотнике",                                                                                                                                                                           "c32ba1303803effdcd8164f60894b5ab",
        "ItemApply:Grass:Dirt:success",                                                                                                "объединение грязи и травы",                                                                                                                                                                                           "de2dacc1ce7eb5b1b0773a2b03d61f03",
        "ItemApply:Dirt:Grass:success",                                                                                                "объединение грязи и травы",                                                                                                                                                                                           "de2dacc1ce7eb5b1b0773a2b03d61f03",
        "ItemApply:crossbreedingKnife:Tusk-SN:success",                                                                                "использование молотка и ножа на бивне мамонта",                                                                                                                                                                        "07876f53200930d750cc02fad113bafa",
        "Report:Кайнозойская:Охота",                                                                                                   "выбор ответа - охота",                                                                                                                                                                                                "d6d170d6106b51bf27aad2c529d1c4b4",
        "Report:Кайнозойская:Опасность",                                                                                               "выбор ответа - опасность",                                                                                                                                                                                            "d00212c1677ebf2ef901070f0468ebf8",
        "Report:Кайнозойская:История становления вождя",                                                                               "выбор ответа - становление вождя",                                                                                                                                                                                    "2f1098867153ec51ef9d04667f9c5866",
        "ItemApply:Stick:Zaval-SN:succes",                                                                                             "Использование штанги для разбора завала",                                                                                                                                                                              "0d1abb6e0e7397b1c3f7a3e92dcedcf6",
        "Stat:GoByCompass",                                                                                                            "Переход между сценами строго по указанию прибора",                                                                                                                                                                    "f4a316088444ceb60e80ab471b68f6fe",
        "TaskCompleted:M1A1",                                                                                                          "Выполнение доп. Задания миссии 1 по сбору образцов",                                                                                                                                                                  "38ca20e1a2da1efb7b225f2564042be6",
        "ItemApply:Shredder4000:Zaval-SN:success",                                                                                     "Использование измельчителя для устранения завала",                                                                                                                                                                    "9313d6671067b9a4c41f09806f507675", 
        "LookDiary:1:4",                                                                                                               "Использование дневника более чем 3 раза",                                                                                                                                                                              "90289310d438779f489d91eea9adce18",
        "LookDiary:1:1",                                                                                                               "Просмотр записей диалогов в дневнике 1",                                                                                                                                                                              "9e47c6c97af4d4c1a10875a708fc05b1",
        "Stat:LookMore30Info:M1",                                                                                                      "Запрос информации об объекте (более 30% объектов в миссии 1)",                                                                                                                                                        "22486f3ae842130239f236f928f64bc7",
        "ItemApply:Loupe:BachGround-SN:success",                                                                                       "Использование лупы на сцене 'поле'",                                                                                                                                                                                  "a93cc8b402aaa336a5a21aa452ef63ef",
        "ItemApply:FlareGun:BachGround-SN:success",                                                                                   "Попытка использования сигнального FlareGun пистолета на сцене Поле, после сообщения об опасности Титанозавров (MessageCode=LakeEnd4)",                                                                                 "66a22e42142a80215b881b1c95f5a7f3",
        "LookDiary:2:1",                                                                                                               "Просмотр записей диалогов в журнале 2",                                                                                                                                                                               "f6a95dd2a9d5603ff087e883e90ec495",
        "TaskCompleted:M2A1",                                                                                                          "Выполнение доп. Задания миссии 2 по сбору образцов",                                                                                                                                                                  "af0efbdfe2fb818c57211419d77ad910",
        "LookDiary:2:4",                                                                                                               "Использование журнала более чем 3 раза",                                                                                                                                                                               "851afc96071372af5ca5e582223ddf75",
        "Stat:LookMore30Info:M2",                                                                                                      "Запрос информации об объекте (более 30% объектов в миссии 2)",                                                                                                                                                        "546ef60cfc7937eb8a413ac4e024b9c9",
        "ItemApply:Knife:Tusk-SN:not success",                                                                                         "использование ножа на бивне",                                                                                                                                                                                         "56d5c900c17744f0128fa4ea7b51776a",
        "ItemApply:ManAgressive-SN:not success",                                                                                       "использование пробника на пещерном человеке",                                                                                                                                                                         "b356148abff38fd0180d368b07ceac26",
        "LookDiary:3:1",                                                                                                               "Просмотр записей диалогов в журнале 3",                                                                                                                                                                               "d29248c0e5160facd742f34fa24eb306",
        "TaskCompleted:M3A0",                                                                                                          "Выполнение доп. Задания миссии 3 по сбору образцов",                                                                                                                                                                  "2b6a703453cfa10f7fdfe9b0b705e6d9",
        "LookDiary:3:4",                                                                                                               "Использование журнала более чем 3 раза",                                                                                                                                                                              "f54ea185a0c0f2ef7bf2d1569e100fdf",
        "!ItemTake:Screwdriver",                                                                                                       "Не взято ни одного ненужного предмета из капсулы (отвертка)",                                                                                                                                                         "953cdf1af58169818a43c7c508764661", 
        "Stat:MakeMaskAfterTaskM3",                                                                                                    "Трава и грязь не собраны до получения соответствующего задания",                                                                                                                                                      "4cb73672daf7635d98d39c516348b433",
        "!ItemApply:Knife:ManAgressive-SN:success",                                                                                    "Предмет «нож» не использовался на человеке на переходе к сцене «Стоянка»",                                                                                                                                            "165b49f63ba716b568eff0c29e281302", 
        "Stat:ExtraTaskDoEarlyM3",                                                                                                     "Доп. задание выполнено до старта мини игры и тигром",                                                                                                                                                                 "7086c14a9b599efac8c8242054d7df21"
    };

    
    //---------------------
        private static string[] MissionData = new string[]{
        "Спасение",
        "Расследование массового вымирания",
        "Охота за ДНК"    
        };

        /// <summary>
        /// Flat table of triples: mission name, location name, scene name. SendAct finds the first
        /// cell equal to a LocationGo argument and sends the cell that follows it. For example,
        /// Ущелье at index 7 gives SceneA2 at index 8.
        /// </summary>
        private static string[] LocationsData = new string[]{
        "Спасение",                         "Побережье",      "SceneStart",
        "Спасение",                         "Подножье",       "SceneA1",
        "Спасение",                         "Ущелье",         "SceneA2",
        "Спасение",                         "Плато",          "SceneA3",
        "Спасение",                         "Подъем",         "SceneA4",
        "Спасение",                         "Место крушения", "SceneCapsul",
        "Спасение",                         "Гейзер",         "SceneGeyser",

        "Расследование массового вымирания","Опушка леса",    "SceneStart",
        "Расследование массового вымирания","Лес",            "SceneForest",
        "Расследование массового вымирания","Озеро",          "SceneLake",
        "Расследование массового вымирания","Поле",           "SceneLand",

        "Охота за ДНК",                     "Предгорье",      "SceneStart",
        "Охота за ДНК",                     "Пещера",         "SceneCave",
        "Охота за ДНК",                     "Поле 1",         "SceneLand1",
        "Охота за ДНК",                     "Охота",          "SceneHuntloc",
        "Охота за ДНК",                     "Поле 2",         "SceneLand2",
        "Охота за ДНК",                     "Стоянка",        "SceneStay"
        };
    
    /// <summary>
    /// Location names that must be the only LocationGo acts of the current mission, in this order,
    /// for Detect_GoByCompass to return true.
    /// </summary>
    private static string[] Detect_GoByCompassL = new string[]{
        "Побережье",      
        "Подножье",      
        "Ущелье"        ,
        "Плато"         ,
        "Место крушения"
    };
    
    /// <summary>
    /// Walks Storage from the newest act back to the latest MissionStart and skips acts that are
    /// not LocationGo. Each LocationGo is matched against Detect_GoByCompassL from its last entry
    /// to its first. It returns true only if exactly the five listed moves were made in that order;
    /// a wrong name, a sixth move, fewer moves or no MissionStart all give false.
    /// </summary>
    bool Detect_GoByCompass()
    {
      // i2 points at the next expected location, starting from the last one in the list.
      int i2 = Detect_GoByCompassL.Length-1;
      for (int i = Storage.Count-1; i>=0; i--) {
        Act a = Storage[i];
        if (a.ActName == Act.MissionStart.ActName) {
          // The mission start has been reached: the check succeeds only if every listed location
          // has been consumed.
          return i2 == -1;
        } else
        if (a.ActName == Act.LocationGo.ActName) {
          // More LocationGo acts than there are listed locations.
          if (i2 < 0) return false;
          else
          if (a[0] != Detect_GoByCompassL[i2]) return false;
          i2--;
        }
      }
      return false;
    }
  
    //**************************************************
    //**************************************************
    //**************************************************
    /**
    * преобразовать в хэш
    * FSH - From Spy Hash
    */
    string FSH(string name)
    {
      // Returns the table value for a known key and the input unchanged otherwise, so names that
      // are not listed go out as plain text. Null and empty strings pass through unchanged.
      if (name == null || name == string.Empty) return name;
      return  FSH_table.ContainsKey(name) ? FSH_table[name] : name;
    }

    /**
     * Слежка - Отправить событие act на сервер
     */
    bool SendAct(Act act)
    {
        // By default it POSTs the short JSON to the general endpoint. The act-name branches below
        // exclude each other, and each replaces the method, URL and body for kinds that have their
        // own resource. Acts that match no branch, such as LogOn, ItemTake or LookInfo, keep the
        // default.
        string HTTPMethod = "POST";
        string send_body = act.ToJSONshort();
        string send_url = AuthorizationController.UrlTpu ("general");

        // ProgressStart, ProgressFinish, ProgressBreak
        int progr = 0;
        // Если это начало только что выполняемой миссии, то передаем на сервер
        if (act.ActName == Spy.Act.MissionStart.ActName ) progr = 1;
        // Если это окончание только что выполняемой миссии, то передаем на сервер как завершение миссии
        if (act.ActName == Spy.Act.MissionFinish.ActName) progr = 2;
        // Если это пропадание лабела не из за завершения миссии, то миссия еще выполняется
        if (act.ActName == Spy.Act.MissionBreak.ActName) progr = 3;
        // progr becomes the status value sent in the body: 1 for start, 2 for finish, 3 for break.
        if (progr != 0) {
          // MissionN changes only on a MissionStart with one of the three MissionData names; in
          // every other case it keeps its earlier value.
          if (progr == 1) { if (act[0]==MissionData[0]) SendArg.MissionN = 1; 
                            if (act[0]==MissionData[1]) SendArg.MissionN = 2;
                            if (act[0]==MissionData[2]) SendArg.MissionN = 3; }
          // The status body replaces the act JSON; for example, a finish sends {"status":2}.
          send_body = JSON("status", progr);
          // The mission name is remembered for later location, item and action URLs, which all use
          // FSH(SendArg.Mission).
          SendArg.Mission = act[0];
          send_url  = AuthorizationController.UrlTpu("mission", FSH(SendArg.Mission));
          HTTPMethod = "PUT";
          // Starting, finishing or breaking a mission restarts the info-look counter used for the
          // LookMore30Info key.
          StatInfoLooks = 0;
        }
        
        // При входе в новую сцену локации
        if (act.ActName == Spy.Act.LocationGo.ActName) {
          // Entering a location is sent as status 1 on that location's resource under the current
          // mission.
          send_body = JSON("status", 1);
          string S = act[0];
          // FindIndex scans every cell, not just location names. With no match, the argument
          // itself is escaped into the URL.
          int N = System.Array.FindIndex<string>(LocationsData, x => x == S);
          if (N >= 0) S = LocationsData[N+1];
          send_url = AuthorizationController.UrlTpu("mission", FSH(SendArg.Mission), "locations", WWW.EscapeURL(S));
          HTTPMethod = "PUT";
        }

        // Использование предмета из инвентаря ItemUse No hash
        if (act.ActName == Spy.Act.ItemUse.ActName) {
          // The body carries the act name, ItemUse, as its type. The item name goes through FSH
          // before it is escaped into the URL.
          send_body = JSON("type", act.ActName);
          send_url = AuthorizationController.UrlTpu("mission", FSH(SendArg.Mission), "items", WWW.EscapeURL(FSH(act[0])));
          HTTPMethod = "PUT";
        }

        // Если сбор предмета ItemCollect, или выполнение задачи TaskCompleted, или использование обьекта на обьект ItemApply, или просмотр дневников LookDiary, или репортов Report, то передаем на сервер.
        if (act.ActName == Spy.Act.ItemCollect.ActName || act.ActName == Spy.Act.TaskCompleted.ActName || act.ActName == Spy.Act.ItemApply.ActName || act.ActName == Spy.Act.LookDiary.ActName || act.ActName == Spy.Act.Report.ActName) {
          // The action key is the ToHASH text itself, escaped into the URL; unlike mission and
          // item names, it does not pass through FSH.
          string S = act.ToHASH();
          if (S=="ItemApply:Dirt:Grass:success") S = "ItemApply:Grass:Dirt:success"; // учет порядка экземпляров объединения предметов
          
          send_body = JSON("action_type", 1);
          HTTPMethod = "PUT";
          send_url = AuthorizationController.UrlTpu("mission", FSH(SendArg.Mission), "actions", WWW.EscapeURL(S));
        }
        
        // The main request goes out before the pattern checks below, which can add one or two more
        // action requests for the same act.
        Send(HTTPMethod, send_url, send_body);


        // Only one extra key per act can leave through send_hash; a later check overwrites an
        // earlier one.
        string send_hash = string.Empty;

        if (act.ActName == Spy.Act.LookInfo.ActName) {
          // Only LookInfo acts whose MessagesType argument is commonText or collectionMessage are
          // counted.
          if (act[1] == "commonText" || act[1] == "collectionMessage") StatInfoLooks++;
          // Because this is an equality test, the key is sent once, on the 18th counted look, and
          // not again until the counter is reset. The suffix comes from MissionN, e.g.
          // Stat:LookMore30Info:M2.
          if (StatInfoLooks == 18) send_hash = "Stat:LookMore30Info:M" + SendArg.MissionN.ToString();
        }
        string StrTaskComp = act.ToCompactString();
        // The trailing colon limits the match to the task ID M1B0 exactly.
        if (StrTaskComp.StartsWith("TaskCompleted:M1B0:") && Detect_GoByCompass()) {
          send_hash = "Stat:GoByCompass";
        }

        // не использовался нож на пещерном человеке
        if (act.ActName == Spy.Act.MissionFinish.ActName && act[0] == "Охота за ДНК") {
          for (int i=Storage.Count-1; i>=0; i--) {
            Act a = Storage[i];
            if (a.ActName == Spy.Act.MissionStart.ActName) {
              // sent here, as the check below may set its own hash
              SendHash("!ItemApply:Knife:ManAgressive-SN:success");
              break;
            } else
            if (a.ActName == Spy.Act.ItemApply.ActName && a[0] == "Knife" && a[1] == "ManAgressive-SN") {
              break;
            }
          }
        }


        // ни одного ненужного предмета из капсулы
        if (act.ActName == Spy.Act.MissionFinish.ActName && act[0] == "Охота за ДНК") {
          for (int i=Storage.Count-1; i>=0; i--) {
            Act a = Storage[i];
            if (a.ActName == Spy.Act.MissionStart.ActName) {
              send_hash = "!ItemTake:Screwdriver";
              break;
            } else
            if (a.ActName == Spy.Act.ItemTake.ActName && a[0] == "Screwdriver") {
              break;
            }
          }
        }

        // Доп. задание выполнено до старта мини игры и тигром
        if (act.ActName == Spy.Act.TaskCompleted.ActName && act[0] == "M3A0" && Singleton<MissionManager>.inst.currentMission != null && Singleton<MissionManager>.inst.currentMission.ID == 3) {
          for (int i=Storage.Count-1; i>=0; i--) {
            Act a = Storage[i];
            if (a.ActName == Spy.Act.MissionStart.ActName) {
              send_hash = "Stat:ExtraTaskDoEarlyM3";
            }
            if (a.ActName == Spy.Act.TaskCompleted.ActName && a[0] == "M3B6") {
              break;
            }
          }
        }


        // Трава и грязь не собраны до получения соответствующего задания
        if (act.ActName == Spy.Act.TaskCompleted.ActName && act[0] == "M3B3" && Singleton<MissionManager>.inst.currentMission != null && Singleton<MissionManager>.inst.currentMission.ID == 3) {
          for (int i=Storage.Count-1; i>=0; i--) {
            Act a = Storage[i];
            if (a.ActName == Spy.Act.MissionStart.ActName) {
              send_hash = "Stat:MakeMaskAfterTaskM3";
            }
            if (a.ActName == Spy.Act.TaskCompleted.ActName && a[0] == "M3B5") {
              break;
            }
          }
        }


        // The extra key is sent after the knife check, as a second request where both apply.
        if (send_hash != string.Empty) {
          SendHash(send_hash);
        }

        // Always returns true; failures show up only through OnTransferFail.
        return true;
    }

    // Отправить хэш действия миссии
    void SendHash(string hash)
    {
      // Sends an action key as a PUT under the current mission with action_type 1. The key text is
      // escaped but not mapped through FSH.
      Send("PUT", AuthorizationController.UrlTpu("mission", FSH(SendArg.Mission), "actions", WWW.EscapeURL(hash)), JSON("action_type", 1));
    }


    //------------------------------------------------------------------

    private static void Send(string method, string url, string body)
    {
      // No headers are passed, and the two static callbacks receive the result of every request
      // made by this class.
      Singleton<AuthorizationController>.inst.SendTPU (method, url, null, body, OnTransferSuccess, OnTransferFail);
    }

    // ответ
    static void OnTransferSuccess(HttpResult responce)
      {
      }
    /// <summary>
    /// A failure is only logged, with the response text.
    /// </summary>
    static void OnTransferFail   (HttpResult responce)
      { UnityEngine.Debug.Log("Spy.HttpTransferFailed: " + responce.text); }

    /// <summary>
    /// Rebuilt on every Awake. Because the table is static, a later Spy instance replaces it.
    /// </summary>
    private void Awake()
    {
      FSH_table = new Dictionary<string, string>();
      // Adds every triple with a non-empty key and ignores the description column. Dictionary.Add
      // throws on a repeated key, so each key in FSH_source must be unique.
      for (int i=0; i<FSH_source.Length; i+=3)
      if (FSH_source[i] != string.Empty) FSH_table.Add(FSH_source[i], FSH_source[i+2]);
    }


    [System.Serializable]
    class RestResponce
    {
        public int code;
        public string response;
    }
}
