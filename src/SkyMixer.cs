/*
 * Cross-fades the renderer's material from one texture to the next through a three-state machine.
 * ChangeToTexture queues a texture only while idle; idle dequeues it into _SecondTex and enters
 * mix, which raises the shader float Factor from 0 to 1 over InTime seconds. Swap writes
 * currentTexture into _MainTex, clears _SecondTex, resets Factor to 0 and returns to idle. A
 * separate owner field lets one caller at a time claim control, read through HasOwner.
 */
using UnityEngine;
using System.Collections;
using ElmeNex.BubbleShooter;
using System.Collections.Generic;

public class SkyMixer : StateMachine
{
    public enum STATE_ID
    {
        IDLE,
        MIX,
        SWAP
    }

    public float InTime=1;
    protected State IdleState, MixState, SwapState;
    public Texture2D currentTexture;
    protected float currentTime;
    private Queue<Texture2D> textures=new Queue<Texture2D>();

    private void OnBeginIdleState(State oldState, State newState)
    {
        //plasmar la textura actual
        UpdateFactor();
        currentTime = 0;
    }

    private void OnUpdateIdleState(State oldState, State newState)
    {
        if (textures.Count > 0)
        {
            //modificamos la textura en segundo plano
            GetComponent<Renderer>().material.SetTexture("_SecondTex", textures.Dequeue());
            SetState(MixState);
        }
    }

    private void OnBeginMixState(State oldState, State newState)
    {
        currentTime = 0;
    }

    private void OnUpdateMixState(State oldState, State newState)
    {
        //actualizamos el factor
        if (UpdateFactor() >= 1)
        {
            SetState(SwapState);
        }
        currentTime += Time.deltaTime;
        // Clamping to InTime makes the factor land exactly on 1, so the >= test above is reached.
        currentTime = Mathf.Clamp(currentTime, 0, InTime);
    }

    float UpdateFactor()
    {
        float factor = currentTime / InTime;
        GetComponent<Renderer>().material.SetFloat("Factor", factor);
        return factor;
    }

    private void OnBeginSwapState(State oldState, State newState)
    {
        GetComponent<Renderer>().material.SetTexture("_MainTex", currentTexture);
        GetComponent<Renderer>().material.SetTexture("_SecondTex", null);
        currentTime = 0;
        UpdateFactor();
        // Swap never lasts a frame, because its begin handler hands straight back to idle.
        SetState(IdleState);
    }

    private void OnUpdateSwapState(State oldState, State newState)
    {
    }

    void Awake()
    {
        IdleState = AddState(STATE_ID.IDLE, OnBeginIdleState, OnUpdateIdleState);
        MixState = AddState(STATE_ID.MIX, OnBeginMixState, OnUpdateMixState);
        SwapState = AddState(STATE_ID.SWAP, OnBeginSwapState, OnUpdateSwapState);
        SetState(IdleState);
        if (currentTexture != null)
        {
            GetComponent<Renderer>().material.SetTexture("_MainTex", currentTexture);
        }
    }

    Transform owner;
    public void GetControl(Transform Item, bool ControlValue)
    {
        //si nadie nos controla, el elemento pasa a ser nuestro dueño
        if (owner == null)
        {
            owner = Item;
        }

        if (Item == owner && ControlValue == false)
        {
            owner = null;
        }
    }

    public bool HasOwner()
    {
        return owner != null;
    }

    public void ChangeToTexture(Texture2D texture)
    {
        //nos chiva si podemos cambiar o no el fondo
        if (currentState == IdleState)
        {
            // A texture whose name matches the current one is skipped; currentTexture changes now,
            // while _MainTex waits for the swap.
            if (currentTexture == null || (texture != null && currentTexture.name != texture.name))
            {
                currentTexture = texture;
                textures.Enqueue(texture);
            }
        }
    }
}
