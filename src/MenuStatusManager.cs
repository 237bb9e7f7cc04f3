/*
 * Counts the menus and popups that are currently open, and any count above zero means something is
 * open. Callers must pair each Add with a Delete. The sum of the two counts gives the level for
 * the next window, and IsTop checks whether a level is the highest one open.
 */
using UnityEngine;

public class MenuStatusManager : UniqueObject<MenuStatusManager>
{
    public int menuOpenCount;
    public int popupOpenCount;
    bool isInitialize;

    protected override void OnAwake()
    {
        Init();
    }

    void Init()
    {
        // The guard keeps a second Init from resetting counts that are already in use.
        if (isInitialize == false)
        {
            menuOpenCount = 0;
            popupOpenCount = 0;
            isInitialize = true;
        }
    }
    
    public void AddMenuOpenCount()
    {
        menuOpenCount++;
    }

    public void DeleteMenuOpenCount()
    {
        menuOpenCount--;
        // Only the menu count is checked for going negative, and only in debug builds.
        if (Debug.isDebugBuild && menuOpenCount < 0)
        {
            Debug.LogError("menuOpenCountがマイナスになりました。メニューの開閉にミスがありそうです");
        }
    }

    public void AddPopupOpenCount()
    {
        popupOpenCount++;
    }

    public void DeletePopupOpenCount()
    {
        popupOpenCount--;
    }

    public bool isMenuOpen()
    {
        if (menuOpenCount > 0)
        {
            return true;
        }
        return false;
    }

    public bool isPopupOpen()
    {
        if (popupOpenCount > 0)
        {
            return true;
        }
        return false;
    }

    public bool isOpen()
    {
        if (isMenuOpen())
        {
            return true;
        }
        if (isPopupOpen())
        {
            return true;
        }
        return false;
    }

    private void OnDisable()
    {
    }

    private void OnDestory()
    {
    }

    public bool IsTop(int level)
    {
        // With one menu and one popup open, GetNextLevel is 2, so only level 1 counts as top.
        if(level != GetNextLevel() - 1)
        {
            return false;
        }
        return true;
    }

    public int GetNextLevel()
    {
        return menuOpenCount + popupOpenCount;
    }
}
