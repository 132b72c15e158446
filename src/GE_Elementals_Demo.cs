using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Profiling;

/// <summary>
/// Shows one particle prefab at a time, chosen from eight element lists. Arrow keys change the
/// element or the prefab, and a click, tap or space bar respawns the current one. Every path ends
/// in ShowParticle, which wraps both indexes, updates the two label texts and colours, and replaces
/// the previous instance.
/// </summary>
public class GE_Elementals_Demo : MonoBehaviour {
    
    public GameObject[] m_PrefabListFire;
    public GameObject[] m_PrefabListWater;
    public GameObject[] m_PrefabListWind;
    public GameObject[] m_PrefabListEarth;
    public GameObject[] m_PrefabListThunder;
    public GameObject[] m_PrefabListIce;
    public GameObject[] m_PrefabListLight;
    public GameObject[] m_PrefabListDarkness;
    
    private GameObject[] m_CurrentCategory;
    private GameObject m_CurrentParticle;
    private Text m_Category;
    private Text m_Particle;
    /// <summary>
    /// Holds the mouse-down position so that mouse-up can measure how far the pointer travelled.
    /// </summary>
    private Vector3 m_PreviousMousePosition = new Vector3();
    /// <summary>
    /// Set when a touch begins and cleared when it moves, so only a tap that stays still respawns
    /// the particle.
    /// </summary>
    private bool m_ShowParticleWhenTouchEnded;
    
    /// <summary>
    /// A value of -1 means Start found every list empty, and keyboard input stays disabled.
    /// </summary>
    private int m_CurrentCategoryIndex = -1;
    private int m_CurrentParticleIndex = -1;
    private string m_CategoryName = string.Empty;
    private string m_ParticleName = string.Empty;
    
    public Color m_ColorFire = new Color(1f,1f,1f,1f);
    public Color m_ColorWater = new Color(1f,1f,1f,1f);
    public Color m_ColorWind = new Color(1f,1f,1f,1f);
    public Color m_ColorEarth = new Color(1f,1f,1f,1f);
    public Color m_ColorThunder = new Color(1f,1f,1f,1f);
    public Color m_ColorIce = new Color(1f,1f,1f,1f);
    public Color m_ColorLight = new Color(1f,1f,1f,1f);
    public Color m_ColorDarkness = new Color(1f,1f,1f,1f);
    
    void Start()
    {
        // A category and prefab are shown only if at least one list has entries. Index 0 is picked
        // even if the fire list itself is empty.
        if(m_PrefabListFire.Length > 0
        || m_PrefabListWind.Length > 0
        || m_PrefabListWater.Length > 0
        || m_PrefabListEarth.Length > 0
        || m_PrefabListIce.Length > 0
        || m_PrefabListThunder.Length > 0
        || m_PrefabListLight.Length > 0
        || m_PrefabListDarkness.Length > 0)
        {
            m_CurrentCategoryIndex = 0;
            m_CurrentParticleIndex = 0;
            ShowParticle();
        }
    }
    
    void Update()
    {
        // Exactly one touch is handled as a tap. Mouse input is read only when no touches are
        // present.
        if(Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch (0);
            
            if (touch.phase == TouchPhase.Began)
            {
                m_ShowParticleWhenTouchEnded = true;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                m_ShowParticleWhenTouchEnded = false;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                if(m_ShowParticleWhenTouchEnded)
                {
                    ShowParticle();
                }
                m_ShowParticleWhenTouchEnded = false;
            }
        }
        else if(Input.touchCount == 0)
        {
            if(Input.GetMouseButtonDown(0))
            {
                m_PreviousMousePosition = Input.mousePosition;
            }
            else if(Input.GetMouseButtonUp(0))
            {
                // A click moving under 5 pixels counts as a click.
                float distance = Vector2.Distance(Input.mousePosition, m_PreviousMousePosition);
                // Respawns only if the pointer moved less than 5 pixels between press and release.
                // A drag does nothing.
                if(distance < 5f)
                {
                    ShowParticle();
                }
            }
        }
        
        // Keys change the selection only after Start has set valid indexes.
        if(m_CurrentCategoryIndex != -1 && m_CurrentParticleIndex != -1)
        {
            if(Input.GetKeyUp(KeyCode.UpArrow))
            {
                PreviousCategory();
            }
            else if(Input.GetKeyUp(KeyCode.DownArrow))
            {
                NextCategory();
            }
            else if(Input.GetKeyUp(KeyCode.LeftArrow))
            {
                PreviousParticle();
            }
            else if(Input.GetKeyUp(KeyCode.RightArrow))
            {
                NextParticle();
            }
            else if(Input.GetKeyUp(KeyCode.Space))
            {
                ShowParticle();
            }
        }
    }
    
    /// <summary>
    /// Changing the category restarts at the first prefab in it.
    /// </summary>
    public void PreviousCategory()
    {
        m_CurrentCategoryIndex--;
        m_CurrentParticleIndex = 0;
        ShowParticle();
    }
    public void NextCategory()
    {
        m_CurrentCategoryIndex++;
        m_CurrentParticleIndex = 0;
        ShowParticle();
    }
    /// <summary>
    /// The particle index is not bounded here. ShowParticle wraps it.
    /// </summary>
    public void PreviousParticle()
    {
        m_CurrentParticleIndex--;
        ShowParticle();
    }
    public void NextParticle()
    {
        m_CurrentParticleIndex++;
        ShowParticle();
    }
    /// <summary>
    /// Wraps the indexes, picks the list, name and colour for the category, sets the labels and
    /// spawns a fresh instance.
    /// </summary>
    public void ShowParticle()
    {
        // The category wraps across the 8 lists. For example, PreviousCategory from 0 gives -1,
        // which becomes 7 (DARKNESS), and 8 becomes 0.
        if(m_CurrentCategoryIndex > 7) m_CurrentCategoryIndex = 0;
        else if(m_CurrentCategoryIndex < 0) m_CurrentCategoryIndex = 7;
        
        // The label objects are found by name on every call. If either one is missing, the
        // previously cached Text is kept.
        GameObject temp = GameObject.Find("Text Category_Name");
        if(temp)m_Category = temp.GetComponent<Text>();
        
        temp = GameObject.Find("Text Particle_Name");
        if(temp)m_Particle = temp.GetComponent<Text>();
        
        if (m_CurrentCategoryIndex == 0)
        {
            m_CurrentCategory = m_PrefabListFire;
            m_CategoryName = "FIRE";
            m_Category.color = m_ColorFire;
            m_Particle.color = m_ColorFire;
        }
        else if (m_CurrentCategoryIndex == 1)
        {
            m_CurrentCategory = m_PrefabListWater;
            m_CategoryName = "WATER";
            m_Category.color = m_ColorWater;
            m_Particle.color = m_ColorWater;
        }
        else if (m_CurrentCategoryIndex == 2)
        {
            m_CurrentCategory = m_PrefabListWind;
            m_CategoryName = "WIND";
            m_Category.color = m_ColorWind;
            m_Particle.color = m_ColorWind;
        }
        else if (m_CurrentCategoryIndex == 3)
        {
            m_CurrentCategory = m_PrefabListEarth;
            m_CategoryName = "EARTH";
            m_Category.color = m_ColorEarth;
            m_Particle.color = m_ColorEarth;
        }
        else if (m_CurrentCategoryIndex == 4)
        {
            m_CurrentCategory = m_PrefabListThunder;
            m_CategoryName = "THUNDER";
            m_Category.color = m_ColorThunder;
            m_Particle.color = m_ColorThunder;
        }
        else if (m_CurrentCategoryIndex == 5)
        {
            m_CurrentCategory = m_PrefabListIce;
            m_CategoryName = "ICE";
            m_Category.color = m_ColorIce;
            m_Particle.color = m_ColorIce;
        }
        else if (m_CurrentCategoryIndex == 6)
        {
            m_CurrentCategory = m_PrefabListLight;
            m_CategoryName = "LIGHT";
            m_Category.color = m_ColorLight;
            m_Particle.color = m_ColorLight;
        }
        else if (m_CurrentCategoryIndex == 7)
        {
            m_CurrentCategory = m_PrefabListDarkness;
            m_CategoryName = "DARKNESS";
            m_Category.color = m_ColorDarkness;
            m_Particle.color = m_ColorDarkness;
        }
        
        m_Category.text = m_CategoryName;
        
        // The particle index wraps within the current list. For example, in a list of 3, index 3
        // becomes 0 and -1 becomes 2.
        if(m_CurrentParticleIndex >= m_CurrentCategory.Length) m_CurrentParticleIndex = 0;
        else if(m_CurrentParticleIndex < 0) m_CurrentParticleIndex = m_CurrentCategory.Length - 1;
        
        m_ParticleName = m_CurrentCategory[m_CurrentParticleIndex].name;
        // The label shows a one-based position and the total. For example, index 0 of a list of 3
        // reads "(1/3) " followed by the prefab name.
        m_Particle.text = "(" + (m_CurrentParticleIndex + 1).ToString() + "/" + m_CurrentCategory.Length.ToString() + ") " + m_ParticleName;
        
        if(m_CurrentParticle != null)
        {
            // The previous instance is destroyed first, so only one demo particle exists at a
            // time.
            DestroyObject(m_CurrentParticle);
        }
        m_CurrentParticle = Instantiate(m_CurrentCategory[m_CurrentParticleIndex]);
    }
}
