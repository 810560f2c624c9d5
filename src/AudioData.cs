/*
 * Maps each AudioName to an AudioClip loaded from the Resources folder "AudioClip", matched by
 * clip name. The map is built on first access to AllAudioClipDic or an explicit Init call, and
 * then kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioData
{
    /// <summary>
    /// Each member needs an entry set in Init, or a lookup through AllAudioClipDic throws for a
    /// missing key.
    /// </summary>
    public enum AudioName
    {
        gamestar,
        click,
        newRecord,
        gameover,
        combo1,
        combo2,
        combo3,
        combo4,
        combo5
    }
    /// <summary>
    /// Stays null until Init builds it; read through AllAudioClipDic.
    /// </summary>
    static Dictionary<AudioName, AudioClip> allAudioClip;
    public static Dictionary<AudioName, AudioClip> AllAudioClipDic {
        get
        {
            if (allAudioClip == null)
            {
                Init();
            }
            return allAudioClip;
        }
    }

    /// <summary>
    /// Builds the map only once. A clip name not found in the folder leaves null for that key,
    /// since List.Find returns the default when nothing matches.
    /// </summary>
    public static void Init()
    {
        if (allAudioClip == null)
        {
            List<AudioClip> tempAllClip = new List<AudioClip>(Resources.LoadAll<AudioClip>("AudioClip"));

                                                                                            allAudioClip = new Dictionary<AudioName, AudioClip>();
                                                                                            allAudioClip[AudioName.gamestar] = tempAllClip.Find(o => o.name == "whistle");
                                                                                            allAudioClip[AudioName.click] = tempAllClip.Find(o => o.name == "flap");
                                                                                            allAudioClip[AudioName.newRecord] = tempAllClip.Find(o => o.name == "newBestScore");
                                                                                            allAudioClip[AudioName.gameover] = tempAllClip.Find(o => o.name == "wrong");
                                                                                            allAudioClip[AudioName.combo1] = tempAllClip.Find(o => o.name == "pass");
                                                                                            allAudioClip[AudioName.combo2] = tempAllClip.Find(o => o.name == "x2");
                                                                                            allAudioClip[AudioName.combo3] = tempAllClip.Find(o => o.name == "x3");
                                                                                            allAudioClip[AudioName.combo4] = tempAllClip.Find(o => o.name == "x4");
                                                                                            allAudioClip[AudioName.combo5] = tempAllClip.Find(o => o.name == "BuildUp_Explosion_07");
                                                                                        }
    }

                                                                                }
