/*
 * Downloads a queue of URLs one after another into Application.persistentDataPath, showing the
 * current download's progress on a slider and a percent label. Create stores the queue and
 * callback and starts the first coroutine. Each saved file starts the next download, and Update
 * polls the active WWW every frame. A failed download stops the chain, puts the error in tips and
 * never calls onFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Asset_Upgrade: MonoBehaviour 
{
    [SerializeField]
    private Button close;


    [SerializeField]
    private Slider progress;
    [SerializeField]
    private Text percent;

    [SerializeField]
    private Text tips;

    public event Action onFinish = () => { };
    public event Action onUpgradeCancel = () => { };

    private Queue<string> list;

    private WWW _www;

    protected string PATH
    {
        get
        {
            return Application.persistentDataPath;
        }
    }

    void Awake()
    {
        close.onClick.AddListener(OnUpgradeCancel);

        progress.value = 0;
        percent.text = "0%";
    }

    private void OnUpgradeCancel()
    {       
        onUpgradeCancel();
    }

    /// <summary>
    /// The caller's queue is drained in place by Dequeue. Assigning callback replaces any earlier
    /// onFinish handler, and an empty queue calls it at once.
    /// </summary>
    public void Create(Queue<string> queue, Action callback)
    {
        gameObject.SetActive(true);

        list = queue;

        onFinish = callback;

        if(queue.Count > 0)
        {
            DownloadQueue();
        }
        else
        {
            if (onFinish != null)
                onFinish();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void DownloadQueue()
    {
        StartCoroutine(DownloadFile(list.Dequeue()));
    }

    IEnumerator DownloadFile(string fileName)
    {
        string url = fileName;
        using (WWW www = new WWW(url))
        {
            // Update reads this field for progress. It is cleared on failure or after the last
            // file, so the display stops changing.
            _www = www;
            yield return www;
            if (SaveFile(www) == null)
            {
                _www = null;
                tips.text = www.error;
                yield break;
            }

            if(list.Count > 0)
            {
                DownloadQueue();
            }
            else
            {
                _www = null;

                if (onFinish != null)
                    onFinish();
            }
        }
    }

    void Update()
    {
        if (_www != null)
        {
            percent.text =  $"{Math.Floor(_www.progress * 100)}%";
            progress.value = _www.progress * 100;
        }
    }

    /// <summary>
    /// Returns null when the download reported an error; otherwise returns the full path of the
    /// written file.
    /// </summary>
    string SaveFile(WWW www)
    {
        if (www == null || !string.IsNullOrEmpty(www.error))
        {
            return null;
        }

        Uri location = new Uri(www.url);
        string[] path = location.AbsolutePath.Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
         
        string fileName = path[path.Length - 1];

        string root = PATH;

        DirectoryInfo directoryInfo = new DirectoryInfo(root);
        if (!directoryInfo.Exists)
        {
            directoryInfo.Create();
        }

        // Starts at the third path segment and stops before the file name. For .../a/b/c/d.bin the
        // segments are a, b, c and d.bin, so only folder c is created and the file goes to
        // PATH/c/d.bin.
        for (int i = 2;i< path.Length - 1;++i)
        {
            root = root + "/" + path[i];
            directoryInfo = new DirectoryInfo(root);
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
        }
        

        var file = new FileInfo(root + "/" + fileName);

        if (file.Exists)
        {
            file.Delete();
        }

        BinaryWriter writer = new BinaryWriter(file.Create());

        writer.Write(www.bytes);

        writer.Close();

        return file.FullName;
    }
}
