-- Intro demo (new game); the application fades out when it ends.
function Demo()
	PlayBGM("PLAY_BGM_DEMO00")
	FadeIn(20)
	WaitFade()
	PlayDemoAnime("demo00")
	coroutine.yield()
	while not IsEndDemoAnime() do coroutine.yield() end
	Wait(60)
end
