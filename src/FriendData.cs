/*
 * Serializable record for one friend entry, holding sort order, id, level, nickname, flag string,
 * profile texture and score. Each value is exposed through a get/set property that stores what it
 * is given without any checks.
 */
using UnityEngine;

[System.Serializable]
public class FriendData
{
    int m_SortNo;
    string m_ID;
    int m_Level;
    string m_NickName;
    string m_NationalFlag;
    Texture2D m_ProfileImg;
    long m_Score;

    /// <summary>
    /// Strings start as empty rather than null and numbers start at zero; the texture stays null
    /// until Picture is set.
    /// </summary>
    public FriendData()
    {
        m_ID = string.Empty;
        m_NickName = string.Empty;
        m_NationalFlag = string.Empty;
        m_SortNo = 0;
        m_Level = 0;
        m_Score = 0;
    }

    public int SortNo
    {
        get
        {
            return m_SortNo;
        }
        set
        {
            m_SortNo = value;
        }
    }

    public string ID
    {
        get
        {
            return m_ID;
        }
        set
        {
            m_ID = value;
        }
    }

    public string NickName
    {
        get
        {
            return m_NickName;
        }
        set
        {
            m_NickName = value;
        }
    }

    public string NationalFlag
    {
        get
        {
            return m_NationalFlag;
        }
        set
        {
            m_NationalFlag = value;
        }
    }

    /// <summary>
    /// Picture reads and writes the profile texture field, so the property and field names differ.
    /// </summary>
    public Texture2D Picture
    {
        get
        {
            return m_ProfileImg;
        }
        set
        {
            m_ProfileImg = value;
        }
    }

    public int Level
    {
        get
        {
            return m_Level;
        }
        set
        {
            m_Level = value;
        }
    }

    /// <summary>
    /// Score is a long, unlike Level and SortNo.
    /// </summary>
    public long Score
    {
        get
        {
            return m_Score;
        }
        set
        {
            m_Score = value;
        }
    }
}
