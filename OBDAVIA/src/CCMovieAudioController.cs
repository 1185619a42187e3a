/*
 * Plays a movie texture together with a separate audio source, then moves to the next scene when
 * the movie finishes or any key is held. Awake shows the loading sprite, turns off automatic and
 * looping playback, and subscribes to the movie's finish event. Start calls Play after 0.1 s, and
 * Play hides the sprite 0.1 s after that. Both ways out go through LoadNextScene, which stops
 * playback and picks the scene from _LoadSceneOnFinish.
 */
using OBDAVIA;
using UnityEngine;

public class CCMovieAudioController : MonoBehaviour
{
    [Header("References")]
    public AudioSource _AudioSource;
    public MobileMovieTexture _MovieTexture;
    public MeshRenderer _PlaneMeshRenderer;
    public SpriteRenderer _LoadingSprite;

    [Header("Transition")]
    public string _LoadSceneOnFinish;

    private void Awake()
    {
        if(_LoadingSprite != null)
        {
            _LoadingSprite.enabled = true;
        }

        if(_AudioSource != null)
        {
            _AudioSource.playOnAwake = false;
            _AudioSource.loop = false;
        }

        if (_MovieTexture != null)
        {
            _MovieTexture.PlayAutomatically = false;
            // OnDestroy removes this handler again.
            _MovieTexture.onFinished += OnFinished;
        }
    }

    private void Start()
    {
        Invoke("Play", 0.1f);
    }

    private void OnDestroy()
    {
        if(_MovieTexture != null)
        {
            _MovieTexture.onFinished -= OnFinished;
        }
    }

    public void Play()
    {
        if(_AudioSource != null)
        {
            _AudioSource.Play();
        }

        if(_MovieTexture != null)
        {
            _MovieTexture.Play();
        }

        Invoke("HideLoading", 0.1f);
    }

    public void HideLoading()
    {
        if(_LoadingSprite != null)
        {
            _LoadingSprite.enabled = false;
        }
    }

    public void Pause()
    {
        if(_AudioSource != null)
        {
            _AudioSource.Pause();
        }

        if(_MovieTexture != null)
        {
            _MovieTexture.Pause = true;
        }
    }

    public void Stop()
    {
        if (_AudioSource != null)
        {
            _AudioSource.Stop();
        }

        if (_MovieTexture != null)
        {
            _MovieTexture.Stop();
            // After stopping, the movie is restarted and paused at once, so it ends up paused
            // rather than stopped.
            _MovieTexture.Play();
            _MovieTexture.Pause = true;
        }
    }

    void OnFinished(MobileMovieTexture sender)
    {
        _MovieTexture.Stop();
        _MovieTexture.Play();
        _MovieTexture.Pause = true;

        _AudioSource.Stop();

        LoadNextScene();
    }

    void Update()
    {
        // anyKey stays true on every frame a key is held, so this can call LoadNextScene on
        // several frames in a row.
        if(Input.anyKey)
        {
            LoadNextScene();
        }
    }

    void LoadNextScene()
    {
        Stop();

        // Any other value, including null or empty, loads the start menu.
        switch(_LoadSceneOnFinish)
        {
            case "WorldSelect":
                TransitionManager.GetInstance().LoadWorldSelect();
                break;
            default:
                TransitionManager.GetInstance().LoadStartMenu();
                break;
        }
    }
}
