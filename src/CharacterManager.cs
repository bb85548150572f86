/*
 * Collects every CharacterBase in the scene as an ICharacter, keeps the Player among them, then
 * initializes the characters one at a time and plays each one's current state animation. Both
 * loops yield only when the frame-time budget has overflowed, so the work spreads over as many
 * frames as it needs. After that, UpdateProcess calls Process on every character once per frame,
 * in list order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : ProcessBase, ICharacterManager
{
    enum InitiailzeSeq
    {
        CollectCharacter,
        InitializeCharacter,
    }

    public FieldObjectManager FieldObjectManager { get; private set; }
    public FieldProcess fieldProcess { get; private set; }
    IInput input;
    IBox2DManager b2dManager;
    PhysicsObjectManager physicsObjectManager;

    List<ICharacter> characterList;
    public Player Player { get; set; }
    InitiailzeSeq InitSeq { get; set; }

    internal CharacterManager(string processName , IInput input, PhysicsObjectManager physicsObjectManager,IBox2DManager b2dManager , FieldObjectManager fieldObjectManager , FieldProcess fieldProcess)
        :base(processName)
    {
        this.input = input;
        this.b2dManager = b2dManager;
        this.physicsObjectManager = physicsObjectManager;
        FieldObjectManager = fieldObjectManager;
        this.fieldProcess = fieldProcess;
        characterList = new List<ICharacter>();
    }
    protected override IEnumerator InitializeProcess()
    {
        // CollectCharacter always returns true, so this loop body never runs and collection
        // finishes in a single pass.
        while (CollectCharacter() == false)
        {
            if (GameSystem.FrameTimeManager.IsOverflowFrameTime)
            {
                yield return null;
            }
        }
        // Without an overflow the loop repeats in the same frame, so several characters may finish
        // initializing within one frame.
        while (InitialieCharacter() == false)
        {
            if (GameSystem.FrameTimeManager.IsOverflowFrameTime)
            {
                yield return null;
            }
        }
    }

    bool CollectCharacter()
    {
        var charaList = GameObject.FindObjectsOfType(typeof(CharacterBase));
        foreach (CharacterBase chara in charaList)
        {
            characterList.Add((ICharacter)chara);

            // プレイヤーキャラのポインタＳＥＴ
            if (chara is Player)
            {
                // If the scene holds more than one Player, the last one enumerated is kept; if it
                // holds none, Player stays null.
                Player = chara as Player;
            }
        }
        return true;
    }

    int initCharacterIndex = 0;
    bool InitialieCharacter()
    {
        // A character whose Initialize returns false is retried at the same index on the next
        // call; the method returns true only once the index passes the last character, which is
        // immediate for an empty list.
        if (initCharacterIndex < characterList.Count )
        {
            if (characterList[initCharacterIndex].Initialize(this , input , physicsObjectManager , b2dManager, fieldProcess))
            {
                //初期状態のアニメをセット
                PlayCurrentStateAnime();
                // The index advances only after PlayCurrentStateAnime, because that method reads
                // the character at the current index.
                initCharacterIndex++;
            }
            return false;
        }
        return true;
    }

    private void PlayCurrentStateAnime()
    {
        characterList[initCharacterIndex].anime.PlayAnime(characterList[initCharacterIndex].CurrentState);
    }

    /// <summary>
    /// Filters by runtime type and returns a new list on each call, which is empty when no
    /// character matches.
    /// </summary>
    public List<CharaType> GetCharactor<CharaType>() where CharaType : CharacterBase
    {
        var list = new List<CharaType>();
        foreach (var chara in characterList)
        {
            if (chara is CharaType)
            {
                list.Add(chara as CharaType);
            }
        }
        return list;
    }

    protected override IEnumerator UpdateProcess()
    {
        while (true)
        {
            foreach (var chara in characterList)
            {
                chara.Process();
            }
            yield return null;
        }
    }
}
