-- Credits; A or B skips. The application then goes back to the title.
function Demo()
	FadeIn(20)
	WaitFade()
	PlayDemoAnime("Credit")
	coroutine.yield()
	while not IsEndDemoAnime() and not ABKeyDown() do coroutine.yield() end
	Wait(60)
end
