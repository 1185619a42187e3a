using OBDAVIA;
using UnityEngine;

public static partial class Scenes
{
	// The story: its movie with its sound (CCMovieAudioController), which moves on to the world select (the world map)
	// when the movie ends or a key is pressed.
	static void BuildStory()
	{
		AddTransitionManager();
		AddInControl();
		GameObject story = new GameObject("StoryMovie");
		story.SetActive(false);
		AddMovie(story, story.AddComponent<AudioSource>())._LoadSceneOnFinish = "WorldSelect";
		story.SetActive(true);
	}

	// A movie on a plane with its sound and loading sprite, played by CCMovieAudioController (the object is inactive);
	// the placeholder movies last a minute.
	static CCMovieAudioController AddMovie(GameObject go, AudioSource sound)
	{
		CCMovieAudioController movie = go.AddComponent<CCMovieAudioController>();
		movie._AudioSource = sound;
		movie._MovieTexture = go.AddComponent<MobileMovieTexture>();
		movie._MovieTexture.length = 60f;
		movie._PlaneMeshRenderer = go.AddComponent<MeshRenderer>();
		movie._LoadingSprite = Child(go, "Loading").AddComponent<SpriteRenderer>();
		return movie;
	}
}
