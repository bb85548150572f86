-- Logo demo (DemoApplication "CompanyLogo"); the application fades out when it ends.
function Demo()
	FadeIn(20)
	WaitFade()
	PlayDemoAnime("CompanyLogo")
	coroutine.yield()
	while not IsEndDemoAnime() do coroutine.yield() end
	Wait(60)
end
