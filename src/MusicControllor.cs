/*
 * Plays named clips through one AudioSource as a singleton. Start loads every clip under
 * Resources/BGM into a dictionary keyed by the name up to its first space. PlayBGM, StopBGM and
 * ChangeFrequens all act on that one source.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicControllor : MonoBehaviour
{
    
    public static MusicControllor instance;

    private Dictionary<string, AudioClip> soundsDictionnary;
    private AudioSource audioSource;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        audioSource = this.transform.GetComponent<AudioSource>();
        soundsDictionnary = new Dictionary<string, AudioClip>();
        //遍历Resources/BGM下所有的音频，并用其名称(空格前的部分)作为Key存储
        foreach (var v in Resources.LoadAll<AudioClip>("BGM"))
        {
            string[] names = v.name.Split(' ');
            // Add throws if two clips share that key, for example "walk 1" and "walk 2".
            soundsDictionnary.Add(names[0], v);
        }
    }


    //公共接口，播放音乐时调用
    public void PlayBGM(string name)
    {

        // Unknown names are ignored, and whatever is already playing continues.
        if (soundsDictionnary.ContainsKey(name))
        {
            audioSource.clip = soundsDictionnary[name];
            audioSource.Play();
        }
    }
    public void StopBGM()
    {
        audioSource.Stop();
    }
    public void ChangeFrequens(float v)
    {
        audioSource.pitch = v;
    }
}
