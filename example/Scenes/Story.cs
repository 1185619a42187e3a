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
		CCMovieAudioController movie = story.AddComponent<CCMovieAudioController>();
		movie._AudioSource = story.AddComponent<AudioSource>();
		movie._MovieTexture = story.AddComponent<MobileMovieTexture>();
		movie._PlaneMeshRenderer = story.AddComponent<MeshRenderer>();
		movie._LoadingSprite = Child(story, "Loading").AddComponent<SpriteRenderer>();
		movie._LoadSceneOnFinish = "WorldSelect";
		story.SetActive(true);
	}
}
