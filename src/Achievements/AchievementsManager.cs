/*
 * Holds achievement templates loaded from Resources and the player's live progress for them, both
 * keyed by template id. Game code raises events through CallSignal; each matching enabled template
 * gets its achievement created if needed and its counter raised, then changes are saved once.
 * Awake runs Initialize before OnEnable calls Load, which rebuilds progress against templateList.
 * Save, LoadList and AddRewardToPlayer are virtual: the base only clears dirty flags, returns no
 * list and saves, leaving storage and payouts to a subclass.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Achievements;
using I2.Loc;
using System.Linq;

namespace Achievements {
    public class AchievementsManager : MonoBehaviour
    {
        /// <summary>
        /// Resources subfolder whose GameObject prefabs each carry an AchievementTemplate.
        /// </summary>
        private const string PATH = "Achievements/";
        public const string SAVESTRING = "Achievements";


        //предзагруженные достижения из префабов
        private Dictionary<int, AchievementTemplate> templateList;

        //лист активных достижений загруженые из сохранений или вновь созданые
        private Dictionary<int, AchievementBase> _achievements = new Dictionary<int, AchievementBase>();
        public Dictionary<int, AchievementBase> Achievements
        {
            get { return _achievements; }
        }

        public static AchievementsManager Instance { get; private set; }

        //--------------------------------------------------
        private void Awake()
        {
            // Keeps the first manager; later copies destroy their own GameObject, so only one set
            // of templates and progress exists.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;

            // Survives scene loads so progress and templates persist across levels.
            DontDestroyOnLoad(this);

            Initialize();
        }
        private void OnEnable()
        {
            Load();
        }

        //--------------------------------------------------
        private void Initialize()
        {
            
            // Templates are loaded once; a second call only logs an error.
            if (templateList == null)
            {
                //загружаем достижения из префабов в папке Achievements
                var objs = Resources.LoadAll(PATH, typeof(GameObject));

                // With no prefabs found, templateList stays null.
                if (!objs.Any())
                {
                    Debug.LogError("<color=red>No achievements in path</color>");
                    return;
                }

                templateList = new Dictionary<int, AchievementTemplate>();
                foreach (var obj in objs)
                {
                    GameObject go = (GameObject)obj;
                    var templ = go.GetComponent<AchievementTemplate>();

                    if (!templ.isEnabled)
                        continue;

                    // Dictionary.Add throws if two enabled templates share an id.
                    templateList.Add(templ.id, templ);
                }

                Debug.LogWarning("<color=green>loaded "+ templateList.Count+ " achievement templates</color>");
            }
            else
            {
                Debug.LogError("Achievements double initialize");
            }
        }

        //--------------------------------------------------
        //Сигнал о том что случилось какое то событие. Проверяем все ачивки на наличие нужного сигнала и его параметров
        public void CallSignal(AchievementSignalBase signal)
        {
            foreach (AchievementTemplate template in templateList.Values)
            {
                if (template == null || !template.isEnabled )
                    continue;


                // Only custom signals supply a name; every other signal compares as an empty
                // string, so it matches only templates with an empty signalName.
                string SignalConditionName = string.Empty;

                if (signal is AchevementSignalCustom)
                {
                    SignalConditionName = (signal as AchevementSignalCustom).GetName();
                }

                if (template.signalName.ToLower() != SignalConditionName.ToLower())
                    continue;


                // Parameters are checked after the name, so a signal only sees the parameters of
                // templates with its own name.
                if (!signal.CheckConditions(template.parameters))
                    continue;

                //если условия достижения выполняются то добавляем +1 к ачивке
                GetOrCreateAchievement(template).RiseCounter();
            }

            // Saves once after all templates are processed, and only if some counter changed.
            if (IsNeedToSave())
                Save();
        }

        //вренуть ачивку по id или добавить в общий список, если она отсутствует
        public AchievementBase GetOrCreateAchievement(int templateId)
        {
            // Keys are unique, so SingleOrDefault finds at most one entry; a missing key yields a
            // default pair whose Value is null.
            AchievementBase result = Achievements.SingleOrDefault(x => x.Key == templateId).Value; 

            if (result == null)
            {
                var templ = templateList.FirstOrDefault(x => x.Key == templateId).Value;
                result = new AchievementBase(templ);

                // Stored under the template id, so later lookups return this same instance.
                Achievements.Add(templ.id, result);
            }

            return result;
        }
        //вренуть ачивку по id или добавить в общий список, если она отсутствует
        public AchievementBase GetOrCreateAchievement(AchievementTemplate template)
        {
            AchievementBase result = Achievements.SingleOrDefault(x => x.Key == template.id).Value;

            if (result == null)
            {
                result = new AchievementBase(template);

                Achievements.Add(template.id, result);
            }

            return result;
        }

        //вращает ачивку по id
        public AchievementBase GetAchievement(AchievementTemplate template)
        {
            // Unlike GetOrCreateAchievement, returns null when no progress exists for the template
            // yet.
            return Achievements.SingleOrDefault(x => x.Key == template.id).Value; 
        }

        //--------------------------------------------------
        //fiters
        //возврашает список челленджей
        public List<AchievementTemplate> GetChallengeList()
        {
            // Only challenge-type templates; fixedChallenge and medal types appear in neither
            // filter.
            return templateList.Values.Where(templ => templ.type == AchievementTemplate.AchType.challenge && templ.isEnabled).ToList();
        }

        //возвращает список ачивок
        public List<AchievementTemplate> GetAchevementsList()
        {
            return templateList.Values.Where(templ => templ.type == AchievementTemplate.AchType.statistic && templ.isEnabled).ToList();
        }

        //--------------------------------------------------

        //выдача награда игроку. Можно переопределить при наследование в проетк
        public virtual void AddRewardToPlayer(AchievementBase ach)
        {
            // The base grants nothing and just saves; a subclass adds the payout and then calls
            // this.
            Save();
        }

        //--------------------------------------------------

        //чекаем, если хоть одна ачивка была изменена, то ставим флаг сохрания
        bool IsNeedToSave()
        {
            // True as soon as any achievement is marked changed.
            foreach(AchievementBase ach in Achievements.Values)
            {
                if(ach.IsNeedToSave())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The base only clears every dirty flag and logs; an override writes the data and then
        /// calls this.
        /// </summary>
        public virtual void Save()
        {
            //флаги насохранение снимаем
            foreach (AchievementBase ach in Achievements.Values)
            {
                ach.Saved();
            }

            Debug.LogWarning("<color=green>Saved "+ Achievements.Count+ " achievements</color>");
        }

        //метод загрузки лист ачивок из стринга
        protected virtual List<SimpledAchievementBase> LoadList()
        {
            return null;
        }

        
        //чтение данных о сохраненных асивках из плйерпреабс и добавление ачивок в лист
        public void Load()
        {
            // With nothing stored, returns at once and keeps any achievements already in memory.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString(SAVESTRING)))
                return;

            try
            {
                // Cleared first so saved state replaces rather than merges with in-memory
                // progress.
                _achievements.Clear();

                var arrayList = LoadList();

                foreach (SimpledAchievementBase savedAchievement in arrayList)
                {
                    // A saved id whose template is disabled or gone is skipped.
                    var templ = templateList.FirstOrDefault(x => x.Key == savedAchievement.id).Value;
                    if (templ == null)
                        continue;
                    // Restores counter, claim flag and completion count from the saved copy.
                    var ach = new AchievementBase(savedAchievement, templ);
                    Achievements.Add(templ.id, ach);
                    Debug.LogWarning("<color=green>Loaded " + ach.GetStatus() + "</color>");
                }
                
                Debug.LogWarning("<color=green>Loaded " + _achievements.Count + " achievements</color>");
            }
            catch(System.Exception err)
            {
                // Any error, such as unreadable saved data, is logged; achievements added before
                // the failure stay loaded.
                Debug.LogError("Load achivements from Json " + err.Message);
            }
        }

        //возврашает список всех сохранаемых ачивок
        public List<SimpledAchievementBase> GetAchievementsInDictonary()
        {
            // Builds a fresh list of saveable copies, one per live achievement.
            List<SimpledAchievementBase> allSaveable = new List<SimpledAchievementBase>();

            foreach (KeyValuePair<int, AchievementBase> entry in Achievements)
            {
                allSaveable.Add(entry.Value.GetSimpledVersion());
                Debug.LogWarning("<color=green>Saving " + entry.Value.GetStatus() + "</color>");
            }

            return allSaveable;
        }

        //метод вызывается снаружи для игрока, тот желает получить заработанную награду  
        public void ClaimReward(int achievementId)
        {
            //get achievement
            AchievementBase ach = Achievements.First(x => x.Key == achievementId).Value; 

            // First throws when no entry has this id. A reward is paid only if the counter is full
            // and the reward is still unclaimed.
            if ((ach != null) && ach.CanTakeReward())
            {
                ach.GiveReward();
            }
        }
    }
}
