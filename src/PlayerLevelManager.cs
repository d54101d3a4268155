using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 플레이어의 레벨에 따른 정보를 관리하는 매니저이다.
/// </summary>
public sealed class PlayerLevelManager
{    
    /// <summary>
    /// 기초 데이터 파일명
    /// </summary>
    private const string DATA_FILE_NAME = "player_level";

    /// <summary>
    /// 하나의 인스턴스
    /// </summary>
    private static PlayerLevelManager s_instance;    

    /// <summary>
    /// Both stay zero until Load has run.
    /// </summary>
    private int m_maxLevel;
    private int m_maxExp;

    public class PlayerLevel
    {        
        public int m_level;             // 레벨
        public int m_hp;                // 체력
        public int m_exp;               // 다음 레벨까지의 필요한 경험치
        /// <summary>
        /// Taken from the previous row's m_exp as it is read, so rows in the XML must be in
        /// ascending level order.
        /// </summary>
        public int m_expStart;          // 레벨 시작 경험치                

        /// <summary>
        /// 레벨 속성들
        /// </summary>
        public List<Attr> m_attributes = new List<Attr>();

        #region COMMAND BUTTON    
        /// <summary>
        /// 에디터 전용 (펼침 여부)
        /// </summary>
        public bool m_edit_expanded = false;
        #endregion
    }

    /// <summary>
    /// 레벨 테이블
    /// </summary>
    private Dictionary<int, PlayerLevel> m_table = new Dictionary<int,PlayerLevel>();

    public PlayerLevelManager()
    {
    }

    public static void Instantiate()
    {
        // s_instance를 초기화 시킨다.
        PlayerLevelManager unused = Instance;
    }

    /// <summary>
    /// 하나의 인스턴스를 반환한다.
    /// </summary>
    public static PlayerLevelManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                PlayerLevelManager instance = new PlayerLevelManager();
                // Assigned only after Load succeeds, so a throw during Load is retried on next access.
                instance.Load();
                s_instance = instance;
            }
            return s_instance;
        }
    }

    /// <summary>
    /// 최대 레벨
    /// </summary>
    public int MaxLevel
    {
        get { return m_maxLevel; }
    }

    /// <summary>
    /// 최대 경험치
    /// </summary>
    public int MaxExp
    {
        get { return m_maxExp; }
    }

    /// <summary>
    /// 레벨 테이블
    /// </summary>
    public Dictionary<int, PlayerLevel> Table
    {
        get { return m_table; }
    }

    /// <summary>
    /// 레벨 정보 수
    /// </summary>
    public int Count
    {
        get { return m_table.Count; }
    }

    public PlayerLevel this[int i]
    {
        get 
        {
            var item = (PlayerLevel)null;
            return (m_table.TryGetValue(i, out item)) ? item : null;
        }
    }

    /// <summary>
    /// 속성값 읽어들이기
    /// </summary>
    /// <param name="type"></param>
    /// <param name="strTemp"></param>
    /// <returns></returns>
    private Attr LoadAttrValue(Attr.Type type, string strTemp)
    {
        if (string.IsNullOrEmpty(strTemp))
        {
            return null;
        }
        return new Attr(type, Convert.ToSingle(strTemp, System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// 레벨 정보 읽어들이기
    /// </summary>
    /// <param name="attrCollection"></param>
    /// <returns></returns>
    private PlayerLevel LoadLevelInfo(XmlAttributeCollection attrCollection)
    {
        PlayerLevel levelInfo = new PlayerLevel();

        // 레벨, 경험치에 대한 데이터 타입 변환 - Microsoft Xml 라이브러리 이용
        levelInfo.m_level = Convert.ToInt32(attrCollection["level"].Value);
        levelInfo.m_exp   = Convert.ToInt32(attrCollection["exp"].Value);

        // 속성치 정보 읽어 들이기
        for (int iEnum = 0; iEnum < (int)Attr.Type._COUNT; ++iEnum)
        {
            Attr.Type eType = (Attr.Type) iEnum;
            string strType  = eType.ToString();

            // 속성치의 타입에 대한 데이터 가져오기. HP는 체력 값으로 보관함.
            if (attrCollection.GetNamedItem(strType) != null)
            {
                Attr attr = LoadAttrValue(eType, attrCollection[strType].Value);
                if (attr != null)
                {                    
                    // HP is stored as an int in m_hp, dropping any fraction, and is kept out of
                    // m_attributes.
                    if (eType == Attr.Type.HP)
                    {
                        levelInfo.m_hp = (int)attr.Value;
                    }
                    else
                    {
                        levelInfo.m_attributes.Add(attr);
                    }                    
                }
            }
        }
        return levelInfo;
    }

    /// <summary>
    /// 레벨 및 속성치에 대한 xml 데이터를 로드하는 역할을 맡는다. 로드된 데이터는 m_table에 보관한다.
    /// </summary>
    private void Load()
    {
        Debug.Log("----- LOAD PLAYER LEVEL DICT -----");
        TextAsset xml = (TextAsset)Resources.Load("Data/" + DATA_FILE_NAME, typeof(TextAsset));
        if (null != xml)
        {
            // 로드될 xml 문서
            XmlDocument xmlDocument = new XmlDocument();
            
            // xml 파일의 로드
            xmlDocument.LoadXml(xml.ToString());

            // xml 노드 리스트 // xml 파일 접근 경로 : xml 문서에서(from root) LEVEL 노드에 접근할 수 있는 경로
            XmlNodeList levelNode = xmlDocument.GetElementsByTagName("LEVEL");

            // 노드를 순회하면서, 레벨 별로 기입된 정보 가져오기.
            PlayerLevel current = null;
            PlayerLevel prev    = null;
            foreach (XmlNode node in levelNode)
            {                
                current = LoadLevelInfo(node.Attributes);
                // A duplicate level number makes Dictionary.Add throw.
                m_table.Add(current.m_level, current);

                if (m_maxLevel < current.m_level)
                {
                    m_maxLevel = current.m_level;
                }

                if (prev == null)
                {
                    current.m_expStart = 0;
                }
                else
                {
                    current.m_expStart = prev.m_exp;
                }

                prev = current;
            }            
        }

        // The max exp is taken from the level one below the top; a missing file or a gap there
        // gives null and throws here.
        PlayerLevel maxLevel = GetLevelInfo(m_maxLevel - 1);
        m_maxExp = maxLevel.m_exp;
    }

    /// <summary>
    /// 불러온 정보를 초기화 하고, 다시 데이터를 로드함.
    /// </summary>
    public void Reload()
    {
        // Max level and max exp are reset and recomputed from the reloaded data.
        m_table.Clear();
        m_maxLevel = 0;
        m_maxExp = 0;
        Load();
    }

    /// <summary>
    /// 레벨업이 되었는지 체크하는 역할
    /// </summary>
    /// <param name="curLevel"></param>
    /// <param name="curExp"></param>
    public bool IsLevelUp(int curLevel, int curExp)
    {
        PlayerLevel playerLevel = null;
        // Levels absent from the table never level up.
        return m_table.TryGetValue(curLevel, out playerLevel) && curExp >= playerLevel.m_exp;
    }

    /// <summary>
    /// 현재 레벨에 따른 다음 레벨 정보 반환
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public PlayerLevel GetNextLevel(int level)
    {
        var playerLevel = (PlayerLevel)null;
        return (m_table.TryGetValue(level + 1, out playerLevel)) ? playerLevel : null; 
    }

    /// <summary>
    /// 레벨에 따른 정보 반환
    /// </summary>
    /// <returns></returns>
    public PlayerLevel GetLevelInfo(int level)
    {
        var playerLevel = (PlayerLevel)null;
        return (m_table.TryGetValue(level, out playerLevel)) ? playerLevel : null;
    }
}
