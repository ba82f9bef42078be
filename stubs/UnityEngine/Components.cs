// Stand-in for the Unity engine: the animator, sound, particles, renderer, canvas, timeline and web
// request, printed at once by a plain renderer and speaker as "[time] object: what".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // The scene's controller: the clip that each trigger plays, its length and the event that ends it (or none).
        public readonly Dictionary<string, (float length, string endEvent)> controller = new Dictionary<string, (float, string)>();
        // As the plain renderer shows it.
        public string lastTrigger { get; private set; }

        float clipEnd;
        string endEvent;

        public void SetTrigger(string name)
        {
            PlayerLoop.Print(gameObject.name + ": " + name);
            lastTrigger = name;
            if (!controller.TryGetValue(name, out var clip)) return;
            clipEnd = Time.time + clip.length;
            endEvent = clip.endEvent;
        }

        // At the clip's end its event is called on the object's scripts.
        internal override void Tick()
        {
            if (endEvent == null || Time.time < clipEnd - 0.001f) return;
            var message = endEvent;
            endEvent = null;
            foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToArray()) PlayerLoop.Send(script, message);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            PlayerLoop.Print(gameObject.name + ": play " + clip?.name);
        }

        public void Stop()
        {
            if (!isPlaying) return;
            isPlaying = false;
            PlayerLoop.Print(gameObject.name + ": stop");
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayerLoop.Print(gameObject.name + ": play " + clip?.name);
        }
    }

    public class ParticleSystem : Component
    {
        float rate = 10;

        public bool isPlaying { get; private set; }
        public EmissionModule emission => new EmissionModule(this);

        public void Play()
        {
            isPlaying = true;
            PlayerLoop.Print(gameObject.name + ": play");
        }

        public void Stop()
        {
            if (!isPlaying) return;
            isPlaying = false;
            PlayerLoop.Print(gameObject.name + ": stop");
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float rateOverTime
            {
                get => system.rate;
                set => system.rate = value;
            }
        }
    }

    public class Renderer : Component
    {
        Material instance;

        // The renderer's own instance.
        public Material material => instance ?? (instance = new Material());
    }

    public class Material : Object
    {
        readonly HashSet<string> keywords = new HashSet<string>();

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            keywords.Remove(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return keywords.Contains(keyword);
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        // A screen-space canvas: the screen point is read in the rectangle's own space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }
}

namespace UnityEngine.Playables
{
    public enum DirectorWrapMode
    {
        Hold,
        Loop
    }

    public class PlayableDirector : Behaviour
    {
        public double time;
        public double initialTime;
        public double duration;
        public DirectorWrapMode extrapolationMode;

        // The timeline's signal emitter on its last frame; the scene wires its receiver.
        public readonly UnityEvent endSignal = new UnityEvent();

        bool playing;
        bool ended;
        double startTime;

        // Runs from time on.
        public void Play()
        {
            startTime = Time.time - time;
            playing = true;
            ended = false;
            PlayerLoop.Print(gameObject.name + ": play");
        }

        public void Stop()
        {
            if (!playing) return;
            playing = false;
            PlayerLoop.Print(gameObject.name + ": stop");
        }

        // A looping timeline wraps and raises nothing; another one raises its end signal and holds.
        internal override void Tick()
        {
            if (!playing || ended) return;
            time = Time.time - startTime;
            if (time < duration - 0.001) return;
            if (extrapolationMode == DirectorWrapMode.Loop)
            {
                startTime += duration;
                time -= duration;
                return;
            }
            time = duration;
            ended = true;
            PlayerLoop.Print(gameObject.name + ": end");
            endSignal.Invoke();
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        string url;
        WWWForm form;

        public Result result { get; private set; }
        public string error { get; private set; }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest { url = uri, form = formData };
        }

        // Posts the form url-encoded, through the machine's proxy setting (http_proxy); the frame waits for
        // the answer, so game time does not move meanwhile.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                using (var answer = client.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) }))
                {
                    result = answer.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                    error = answer.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)answer.StatusCode + " " + answer.ReasonPhrase;
                }
            }
            catch (Exception exception)
            {
                result = Result.ConnectionError;
                error = exception.Message;
            }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        // The answer is read in SendWebRequest; nothing is left to release.
        public void Dispose()
        {
        }
    }
}
