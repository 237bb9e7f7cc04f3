/*
 * Holds the settings for importing a layered design document into a uGUI canvas, and keeps the
 * canvas scaler's reference resolution and the document root's size equal. The Canvas and
 * CanvasScaler are looked up once on first access and then cached, and canvasSize reads back what
 * SetCanvasSize last wrote.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PSD2uGUI
{
    [RequireComponent(typeof(Canvas))]
    [RequireComponent(typeof(CanvasScaler))]
    public class PSD2uGUICanvas : MonoBehaviour
    {
	    public string jsonFilePath;
	    public string exportDirectory;
	    public RectTransform documentRoot;
        [HideInInspector]
        public List<RectTransform> contents;
        public List<RectTransform> unnecessaryContents;


	    public Vector2 canvasSize => cacheCanvasScaler.referenceResolution;
	    
	    public bool reimportImage = true;
	    
		private void Reset()
		{
			// 在创建或重置时设定组件不保存到构建中
			hideFlags = HideFlags.DontSaveInBuild;
		}

		#region Cache
		
	    private Canvas _cacheCanvas;
	    public Canvas cacheCanvas
	    {
		    get
		    {
			    // Unity's overloaded comparison treats a destroyed component as null, so the
			    // lookup runs again after the cached component is destroyed.
			    if (_cacheCanvas != null)
				    return _cacheCanvas;
			    return _cacheCanvas = GetComponent<Canvas>();
		    }
	    }

	    private CanvasScaler _cacheCanvasScaler;
	    public CanvasScaler cacheCanvasScaler
	    {
		    get 
		    {
			    if (_cacheCanvasScaler != null)
				    return _cacheCanvasScaler;
			    return _cacheCanvasScaler = GetComponent<CanvasScaler>();
		    }
	    }
	    
	    /// <summary>
	    /// 設定畫布尺寸
	    /// </summary>
	    /// <param name="canvasSize"></param>
	    public void SetCanvasSize(Vector2 canvasSize)
	    {
		    // Both targets get the same value, for example 1920x1080. If documentRoot is
		    // unassigned, the next line throws after the scaler has already changed.
		    cacheCanvasScaler.referenceResolution = canvasSize;

		    // 內容根目錄尺寸也需要改變
		    documentRoot.sizeDelta = canvasSize;
	    }
	    #endregion
    }
}
