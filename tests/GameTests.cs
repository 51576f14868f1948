// One test for each thing the game does, each followed by the rules it rests on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Game
{
    [Fact]
    public void StartingARunPlaysTheMusicAndFiresThreeBulletsThenADoubleOne()
    {
        // Pressing start hides the start button and puts the music back to sample 0 before any
        // frame runs, so the sample count at the end measures only the frames of this test.
        gm.OnStartButtonPress(scene.startButton);
        Assert.False(scene.startButton.activeSelf);
        Assert.Equal(0, music.timeSamples);
        var scales = new List<float>();
        var seen = new HashSet<GameObject>();
        // At 1/60 s a frame, 110 frames cover about 1.83 s of play.
        for (int frame = 0; frame < 110; frame++)
        {
            Frame();
            foreach (var bullet in Live("Bullet(Clone)"))
            {
                // Each bullet is checked on every frame it is alive: it must never be behind the
                // player's plane (z below 0), nor more than 30 units from the player.
                Assert.True(bullet.transform.position.z >= 0 && Vector3.Distance(bullet.transform.position, player.transform.position) <= 30);
                // HashSet.Add returns true only the first time a bullet is seen, so each bullet
                // adds its scale once, in the order in which the bullets appear.
                if (seen.Add(bullet))
                    scales.Add(bullet.transform.localScale.x);
            }
        }
        Assert.Equal(new[] { 1f, 1f, 2f, 1f, 1f, 1f, 2f }, scales);
        Assert.Single(Live("TonAn(Clone)"));
        // The range brackets 110 frames at 44100 samples a second: 44100 × 110 / 60 = 80850.
        Assert.InRange(music.timeSamples, 80800, 80900);
    }

    [Fact]
    public void TheNextEntryAppearsInALaneWhenTheMusicPassesItsSample()
    {
        gm.OnStartButtonPress(scene.startButton);
        // Two seconds of music are not enough to reach the first entry's sample; one more frame
        // is.
        Run(2);
        Assert.Empty(Live("Word(Clone)"));
        Frame();
        // The word must stand exactly on one of the lane positions listed in spawnPositions.
        Assert.Contains(Assert.Single(Live("Word(Clone)")).transform.position, gm.spawnPositions);
    }

    [Fact]
    public void TheLaneStepsOneLeftOrRightAndWrapsAtBothEnds()
    {
        // last starts at 0, so the first draw must also leave lane 0.
        int last = 0;
        var lanes = new HashSet<int>();
        for (int i = 0; i < 200; i++)
        {
            int lane = gm.RandomSelector();
            Assert.InRange(lane, 0, 2);
            // Adding 3 before the modulo keeps the difference non-negative. 1 means one step right
            // (0→1, 1→2, 2→0) and 2 means one step left (0→2, 2→1, 1→0). A result of 0, a repeated
            // lane, fails the test.
            Assert.Contains((lane - last + 3) % 3, new[] { 1, 2 });
            lanes.Add(last = lane);
        }
        // Over 200 draws, every one of the three lanes must come up at least once.
        Assert.Equal(3, lanes.Count);
    }

    [Fact]
    public void ForAndroidTheAndroidTableTimesTheSpawns()
    {
        // A second scene is built beside the one the base class builds. Live searches every live
        // object, not just those of one scene.
        var android = Scene.Build(forAndroid: true);
        android.gameManager.GetComponent<AudioSource>().Play(); // the music alone: no bullets
        // With the Android table, no entry has spawned by 2.1 s, and one has by 2.6 s.
        android.Run(2.1f);
        Assert.Empty(Live("Word(Clone)"));
        android.Run(0.5f);
        Assert.Single(Live("Word(Clone)"));
    }

    [Fact]
    public void ANullEntryEndsTheSpawning()
    {
        // Debug.Log writes to the console, so redirecting it captures the game's log output for
        // the check below.
        var log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        // A null entry in the table stops the spawning. Prefab skips null entries, so the helpers
        // can still look up the prefabs that follow it.
        gm.correspondingObject[1] = null;
        gm.OnStartButtonPress(scene.startButton);
        Run(6);
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.Empty(Live("Obstacle(Clone)"));
    }

    [Fact]
    public void ThePlayerFollowsTheMouseOrTheFirstTouchAndStaysWhilePaused()
    {
        // An x of 1920 is the right edge of the screen: ScreenToWorldPoint scales x by (1920 / 960
        // − 1) = 1 times the half-width. A y of 540 is the vertical middle, which gives no
        // vertical offset.
        Input.mousePosition = new Vector3(1920, 540, 0);
        Frame();
        // In one frame the player has moved only part of the way toward the pointer.
        Assert.True(Near(player.transform.position, new Vector3(0.3f, 0, 0)));
        Run(1);
        Assert.True(Near(player.transform.position, new Vector3(11.29f, 0, 0)));
        // The mouse stays at the right edge, yet the player heads to x 0. This shows the first
        // touch overrides the mouse. The touch is at mid-width, on the top edge.
        Input.touches = new[] { new Touch { position = new Vector2(960, 1080) } };
        Run(1);
        Assert.True(Near(player.transform.position, new Vector3(0, 0, 6.35f)));
        // Clearing the touches while paused would send the player back toward the mouse if it were
        // moving. Its position stays unchanged.
        gm.PauseButton();
        Input.touches = new Touch[0];
        Run(1);
        Assert.True(Near(player.transform.position, new Vector3(0, 0, 6.35f)));
    }

    [Fact]
    public void AHostileTakesAHitPointHidesASegmentAndTheShipBlinks()
    {
        var sprite = player.transform.GetChild(0).GetComponent<SpriteRenderer>();
        // A word placed on the player overlaps it on the next frame, because colliders are tested
        // as boxes around the position.
        Spawn("Word", player.transform.position);
        Frame();
        Assert.Equal(2, GameManager.playerHP);
        // After the hit, HP is 2 and segment index 2 is the one hidden.
        Assert.False(gm.healthBar[2].activeSelf);
        Assert.Equal(Color.red, sprite.color);
        // The red tint lasts under a quarter second.
        Run(0.25f);
        Assert.Equal(Color.white, sprite.color);
    }

    [Fact]
    public void NoOtherHitCountsWhileTheShipBlinks()
    {
        Spawn("Word", player.transform.position);
        // The second word arrives 0.5 s after the first hit and is ignored.
        Run(0.5f);
        Spawn("Word", player.transform.position);
        Frame();
        Assert.Equal(2, GameManager.playerHP);
        // The third word arrives about 1.7 s after the first hit and counts. So the blink window
        // ends somewhere between 0.5 s and 1.7 s.
        Run(1.2f);
        Spawn("Word", player.transform.position);
        Frame();
        Assert.Equal(1, GameManager.playerHP);
    }

    [Fact]
    public void AtNoHitPointsTheMusicStopsAndRestartAndQuitShowAndLowerHitsSkipTheHealthBar()
    {
        gm.OnStartButtonPress(scene.startButton);
        Run(0.5f);
        // Setting HP to 1 makes the next hit the last one.
        GameManager.playerHP = 1;
        Spawn("Word", player.transform.position);
        Run(0.1f);
        // AudioSource.Stop sets the sample count back to 0, so 0 here shows the music was stopped
        // rather than paused.
        Assert.Equal(0, music.timeSamples);
        Assert.True(gm.restartButton.activeSelf && gm.quitButton.activeSelf);
        // A further hit at 0 HP takes HP to −1 without throwing, although no segment −1 exists.
        gm.PlayerHit();
        Assert.Equal(-1, GameManager.playerHP);
    }

    [Fact]
    public void RestartBringsBackHitPointsHealthBarScoreAndTheLevel()
    {
        Input.mousePosition = new Vector3(1920, 540, 0); // out of the lanes, so that no bullet meets the word
        gm.OnStartButtonPress(scene.startButton);
        // 2.5 s is past the first entry, which appears just after 2 s.
        Run(2.5f);
        // Score is added so that the restart has something to clear.
        gm.AddScore(1, player.transform);
        GameManager.playerHP = 1;
        Spawn("Word", player.transform.position);
        Run(0.1f);
        gm.OnRestartButtonPress(gm.restartButton);
        Frame();
        Assert.Equal(3, GameManager.playerHP);
        Assert.All(gm.healthBar, segment => Assert.True(segment.activeSelf));
        // After a restart the score text is a single space, not "0".
        Assert.Equal((0, " "), (gm.score, gm.scoreText.text));
        // CompareTag checks every live object; none may still be tagged Hostile.
        Assert.DoesNotContain(Engine.Live(), g => g.CompareTag("Hostile"));
        Assert.False(gm.restartButton.activeSelf || gm.quitButton.activeSelf);
        // One frame after the restart, the music has played about 44100 / 60 = 735 samples.
        Assert.InRange(music.timeSamples, 1, 1000);
        // The first word appears again about 2.05 s after the restart, so the entry table starts
        // over.
        Run(2.05f);
        Assert.Single(Live("Word(Clone)"));
    }

    [Fact]
    public void QuitEndsTheApplication()
    {
        gm.OnQuitButtonPress();
        // In this engine, Quit only raises the quitCalled flag.
        Assert.True(Application.quitCalled);
    }

    [Fact]
    public void PauseStopsTimeAndMusicAndContinueGoesOn()
    {
        gm.OnStartButtonPress(scene.startButton);
        // The word is placed off to the side, at (5, 0, 10), so the bullet and the word can both
        // be watched while paused.
        var word = Spawn("Word", new Vector3(5, 0, 10));
        Run(0.3f);
        var bullet = Assert.Single(Live("Bullet(Clone)"));
        // Bullet position, word position, sample count and Time.time are recorded together, so
        // that a full second of pause can be compared against them.
        var (at, wordAt, samples, time) = (bullet.transform.position, word.transform.position, music.timeSamples, Time.time);
        gm.PauseButton();
        Assert.False(gm.pauseButton.activeSelf);
        Assert.True(gm.continueButton.activeSelf);
        Run(1);
        // AudioSource.Advance adds 44100 × deltaTime only while playing, so an unchanged sample
        // count and an unchanged Time.time mean nothing advanced. No new bullet was fired either.
        Assert.Equal((at, wordAt, samples, time, 1),
            (bullet.transform.position, word.transform.position, music.timeSamples, Time.time, Live("Bullet(Clone)").Count));
        // PauseButton toggles: the second press continues the game and swaps the two buttons back.
        gm.PauseButton();
        Assert.True(gm.pauseButton.activeSelf);
        Assert.False(gm.continueButton.activeSelf);
        Frame();
        // A single frame after continuing is enough for both the music and the bullet to move on.
        Assert.True(music.timeSamples > samples && bullet.transform.position.z > at.z);
    }

    [Fact]
    public void AKillAddsItsScoreShowsTheTotalAndTheScoreSprite()
    {
        gm.AddScore(5, player.transform);
        gm.AddScore(2, player.transform);
        Frame();
        // The two kills add 120 in total, and the text shows the running total.
        Assert.Equal((120, "120"), (gm.score, gm.scoreText.text));
        Assert.Single(Live("Score100(Clone)"));
        // The score sprite appears where the given transform was, here the player's.
        Assert.True(Near(Assert.Single(Live("Score20(Clone)")).transform.position, player.transform.position));
    }

    [Fact]
    public void CheatsSkipToTheNextEntryAndToEntry32AndGiveHitPoints()
    {
        gm.OnStartButtonPress(scene.startButton);
        // The "o" key jumps the music to the sample of entry 0. The entry itself spawns on the
        // following frame.
        Input.keysDown.Add("o");
        Frame();
        Assert.Equal(gm.WEBGLSamplePositions[0], music.timeSamples);
        Frame();
        Assert.Single(Live("Word(Clone)"));
        Input.keysDown.Add("p");
        // The "p" key jumps to entry 32, which spawns a ClockBoss on the next frame.
        Frame();
        Assert.Equal(gm.WEBGLSamplePositions[32], music.timeSamples);
        Frame();
        Assert.Single(Live("ClockBoss(Clone)"));
        Input.keysDown.Add("l");
        Frame();
        // The "l" key sets HP to 1000.
        Assert.Equal(1000, GameManager.playerHP);
    }

    [Fact]
    public void TheBackgroundScrollsAndItsGlossRisesFallsAndRisesAgain()
    {
        var material = gm.backGroundObject.GetComponent<Renderer>().material;
        var gloss = new List<float>();
        // 40 samples, half a second apart, cover 20 s.
        for (int i = 0; i < 40; i++)
        {
            Run(0.5f);
            gloss.Add(material.GetFloat("_Glossiness"));
        }
        // The texture's y offset equals elapsed time × scroll speed, to three decimal places.
        Assert.Equal(Time.time * gm.backgroundScrollSpeed, material.mainTextureOffset.y, 3);
        Assert.InRange(gloss.Max(), 0.79f, 0.82f);
        // The gloss falls between 11.5 s and 12 s, is near 0 at 16 s, and is rising again by 20 s.
        Assert.True(gloss[23] < gloss[22] && gloss[31] < 0.05f && gloss[39] > gloss[38]);
    }

    [Fact]
    public void LightSpeedStopsTheGunGoesOnAndTheEndScreensStopIt()
    {
        gm.OnStartButtonPress(scene.startButton);
        Run(0.3f);
        // PrepareLightSpeed clears the live bullets and slows the scroll to 0.04. The gun stays
        // silent for the following second.
        Spawn("PrepareLightSpeed", Vector3.zero);
        Frame();
        Assert.Empty(Live("Bullet(Clone)"));
        Assert.Equal(0.04f, gm.backgroundScrollSpeed);
        Run(1);
        Assert.Empty(Live("Bullet(Clone)"));
        // Within 1.1 s of LightSpeedGo, the scroll is 5 and bullets are flying again.
        Spawn("LightSpeedGo", Vector3.zero);
        Run(1.1f);
        Assert.Equal(5, gm.backgroundScrollSpeed);
        Assert.NotEmpty(Live("Bullet(Clone)"));
        // EndScreens sets the scroll to 0.2 and stops the gun again.
        Spawn("EndScreens", Vector3.zero);
        Run(0.5f);
        Assert.Equal(0.2f, gm.backgroundScrollSpeed);
        Assert.Empty(Live("Bullet(Clone)"));
    }

    [Fact]
    public void AWordHomesInAndABulletKillsItWithSplashBubbleAndScore()
    {
        var start = new Vector3(5, 0, 10);
        var word = Spawn("Word", start);
        Frame();
        var toPlayer = player.transform.position - start;
        // In one frame the word moves 0.1 along the unit vector toward the player and turns to
        // face it.
        Assert.True(Near(word.transform.position, start + Direction(toPlayer) * 0.1f));
        Assert.True(Near(word.transform.forward, Direction(toPlayer)));
        // Shoot places the bullet 100/60 units behind the word on z, so the two meet after one
        // frame of flight.
        var bullet = Shoot(word)[0];
        Run(2 / 60f);
        // Both objects compare equal to null once destroyed. The kill leaves one splash, one
        // bubble and 10 points.
        Assert.True(bullet == null && word == null);
        Assert.Single(Live("Splash(Clone)"));
        Assert.Single(Live("Bubble(Clone)"));
        Assert.Equal(10, gm.score);
    }

    [Fact]
    public void AnObstacleComesOnAndTakesFiveBullets()
    {
        var obstacle = Spawn("Obstacle", new Vector3(5, 0, 20));
        Frame();
        // An obstacle comes on 0.5 units along −z in one frame.
        Assert.True(Near(obstacle.transform.position, new Vector3(5, 0, 19.5f)));
        // All five bullets hit in the same frame. Each leaves a splash, and the obstacle leaves
        // one bubble.
        var bullets = Shoot(obstacle, 5);
        Frame();
        Assert.True(obstacle == null && bullets.All(bullet => bullet == null));
        Assert.Equal(5, Live("Splash(Clone)").Count);
        Assert.Single(Live("Bubble(Clone)"));
        // The obstacle adds no points, though the score text is written as "0".
        Assert.Equal("0", gm.scoreText.text);
    }

    [Fact]
    public void AnObstacleGoesBeyondFiftyUnits()
    {
        var obstacle = Spawn("Obstacle", new Vector3(5, 0, 20));
        // At 0.5 a frame from z 20, 138 frames (2.3 s) reach z −49 and 144 frames (2.4 s) reach z
        // −52. These two points lie either side of 50 units behind.
        Run(2.3f);
        Assert.True(obstacle != null);
        Run(0.1f);
        Assert.True(obstacle == null);
    }

    [Fact]
    public void ASplitShotSplitsInTwoAtNinetyDegreesAndAChildDiesToBullets()
    {
        var shot = Spawn("SplitShot", new Vector3(8, 0, 20));
        // With hp 0, the shot still lasts past 0.5 s before it splits.
        shot.GetComponent<BamSplitBehaviour>().hp = 0;
        Run(0.5f);
        Assert.True(shot != null);
        while (Live("SplitShotPart(Clone)").Count == 0)
            Frame();
        Assert.True(shot == null);
        var parts = Live("SplitShotPart(Clone)");
        Assert.Equal(2, parts.Count);
        var (a, b) = (parts[0].transform.forward, parts[1].transform.forward);
        // A dot product of 0 means the two parts fly off at right angles.
        Assert.Equal(0, a.x * b.x + a.y * b.y + a.z * b.z, 3);
        // Five bullets kill one part, which is worth 10 points.
        Shoot(parts[0], 5);
        Run(2 / 60f);
        Assert.True(parts[0] == null);
        Assert.Equal(10, gm.score);
    }

    [Fact]
    public void AClockBombMovesFadesInTicksBlinksAndGoesWithTwoBubbles()
    {
        var bomb = Spawn("ClockBomb", new Vector3(8, 0, 20));
        // Child 2 is the hand that carries ClockBehaviour; child 1 is the heart sprite.
        var hand = bomb.transform.GetChild(2).gameObject;
        var clock = hand.GetComponent<ClockBehaviour>();
        var heart = bomb.transform.GetChild(1).GetComponent<SpriteRenderer>();
        clock.desiredPos = new Vector3(6, 0, 15);
        Frame();
        // The bomb reaches desiredPos within one frame. Its colliders start disabled and its heart
        // starts red.
        Assert.True(Near(bomb.transform.position, clock.desiredPos));
        Assert.False(hand.GetComponent<CapsuleCollider>().enabled);
        Assert.Equal(Color.red, heart.color);
        // After 0.6 s the hand's capsule and its child's box are both active, and the heart is
        // white.
        Run(0.6f);
        Assert.True(hand.GetComponent<CapsuleCollider>().enabled && hand.transform.GetChild(0).GetComponent<BoxCollider>().enabled);
        Assert.Equal(Color.white, heart.color);
        Run(0.45f);
        // By 1.05 s the hand has turned 6° about y, to −6°.
        Assert.True(Near(hand.transform.forward, Quaternion.Euler(0, -6, 0) * Vector3.forward));
        var bullet = Shoot(hand)[0];
        Frame();
        Assert.True(bullet == null);
        // One bullet leaves the clock with 24 hp.
        Assert.Equal(24, clock.hp);
        clock.hp = 1;
        Shoot(hand);
        Frame();
        Assert.True(bomb == null);
        // Killing the bomb leaves two bubbles and is worth 50 points.
        Assert.Equal(2, Live("Bubble(Clone)").Count);
        Assert.Equal(50, gm.score);
    }

    [Fact]
    public void AClockBombSparesThePlayerAndGoesPastItsTimeLimit()
    {
        var bomb = Spawn("ClockBomb", player.transform.position);
        var clock = bomb.transform.GetChild(2).GetComponent<ClockBehaviour>();
        // Lowering timeLimit to 1 lets the test see the bomb leave on its own.
        clock.timeLimit = 1;
        Run(0.6f);
        // Sitting on the player for 0.6 s leaves the clock's hp at 24 and the player alive.
        Assert.Equal(24, clock.hp);
        Assert.True(player != null);
        Run(1.6f);
        Assert.True(bomb == null);
    }

    [Fact]
    public void TheClockBossTurnsShootsNumbersTicksAndWatchesThePlayer()
    {
        var boss = Spawn("ClockBoss", new Vector3(0, 0, 20)).GetComponent<ClockBoss>();
        // Child 14 holds the pupils and child 15 the heart.
        var (number, pupils, heart) = (boss.numbers[0], boss.transform.GetChild(14), boss.transform.GetChild(15));
        // The mouse is 17 pixels right of centre, which puts the player slightly right of x 0.
        Input.mousePosition = new Vector3(977, 540, 0);
        Run(1.05f);
        // After 1.05 s the first number is detached from the boss, tagged Hostile and rotating.
        Assert.True(number.transform.parent == null && number.CompareTag("Hostile") && number.GetComponent<NumberShot>().rotating);
        // The pupils sit at x 0.2, the same x the rushing number reaches later.
        Assert.True(Near(pupils.position, new Vector3(0.2f, 0, 13)));
        Assert.True(Near(heart.forward, Quaternion.Euler(0, 6, 0) * Vector3.forward));
        Run(1.6f);
        // 1.6 s later the number rushes, with its SelfDestruct switched on.
        Assert.True(number.GetComponent<NumberShot>().rushing && number.GetComponent<SelfDestruct>().enabled);
        Run(2.4f);
        Assert.True(Near(number.transform.position, new Vector3(0.2f, 0, 0)));
        // Moving the pointer further right turns the boss 30° and moves the pupils by up to 0.31.
        Input.mousePosition = new Vector3(1200, 540, 0);
        Run(1);
        Assert.True(Near(boss.transform.forward, Quaternion.Euler(0, 30, 0) * Vector3.forward));
        Assert.True(Near(pupils.position, new Vector3(0.2f, 0, 13), 0.31f));
        Run(2);
        // About 8 s in, numberIndex is 3. After 21 s more it is 12.
        Assert.Equal(3, boss.numberIndex);
        Run(21);
        Assert.Equal(12, boss.numberIndex);
    }

    [Fact]
    public void TheClockBossTakesHitsUntilItsVanishTimerAndBlinksEveryEighth()
    {
        var boss = Spawn("ClockBoss", new Vector3(0, 0, 20)).GetComponent<ClockBoss>();
        var face = boss.transform.GetChild(0).GetComponent<SpriteRenderer>();
        Frame();
        // Eight hits leave the boss alive, destroy all eight bullets and tint the face dark red.
        var bullets = Shoot(boss.gameObject, 8);
        Frame();
        Assert.True(boss != null && bullets.All(bullet => bullet == null));
        Assert.Equal(8, Live("Splash(Clone)").Count);
        Assert.Equal(new Color(0.5f, 0, 0, 1), face.color);
        // With vanishTimer at 0, the next hit kills the boss, leaving one bubble and 100 points.
        boss.vanishTimer = 0;
        Shoot(boss.gameObject);
        Frame();
        Assert.True(boss == null);
        Assert.Single(Live("Bubble(Clone)"));
        Assert.Equal(100, gm.score);
    }

    [Fact]
    public void AGunAimsFiresAtThePlayerStepsAsideAndGoes()
    {
        var start = new Vector3(5, 0, 20);
        var gun = Spawn("Gun", start);
        Frame();
        var toPlayer = player.transform.position - start;
        Assert.True(Near(gun.transform.forward, Direction(toPlayer)));
        // Within 2.05 s the gun fires once and moves 5 units from where it started.
        Run(2.05f);
        var bullet = Assert.Single(Live("EnemyBullet(Clone)"));
        Assert.Equal(5, Vector3.Distance(gun.transform.position, start), 2);
        float distance = Vector3.Distance(bullet.transform.position, player.transform.position);
        Frame();
        // The enemy bullet closes on the player each frame.
        Assert.True(Vector3.Distance(bullet.transform.position, player.transform.position) < distance);
        Run(2);
        Assert.True(gun == null);
    }

    [Fact]
    public void ASquashSitsOnThePlayerFadingInThenItsHalvesCloseIn()
    {
        var squash = Spawn("Squash", new Vector3(5, 0, 5));
        var left = squash.transform.GetChild(0);
        Frame();
        // The squash jumps onto the player in one frame. The left half's sprite (left.GetChild(0))
        // becomes more opaque over 0.5 s.
        Assert.True(Near(squash.transform.position, player.transform.position));
        float alpha = left.GetChild(0).GetComponent<SpriteRenderer>().color.a;
        Run(0.5f);
        Assert.True(left.GetChild(0).GetComponent<SpriteRenderer>().color.a > alpha);
        Run(0.6f);
        // By 1.1 s the two halves have closed to under 3.9 apart. The squash is gone by 1.5 s.
        Assert.True(Vector3.Distance(left.position, squash.transform.GetChild(1).position) < 3.9f);
        Run(0.4f);
        Assert.True(squash == null);
    }

    [Fact]
    public void AFairyGivesBackAHitPointAndFadesAway()
    {
        // The health bar is hidden by hand so that it matches HP 2.
        GameManager.playerHP = 2;
        gm.healthBar[2].SetActive(false);
        var fairy = Spawn("Fairy", new Vector3(0, 0, 3));
        Run(1);
        Assert.Equal(3, GameManager.playerHP);
        // The heal shows segment 2 again and leaves a red bubble.
        Assert.True(gm.healthBar[2].activeSelf);
        Assert.Single(Live("RedBubble(Clone)"));
        Run(10.5f);
        Assert.True(fairy == null);
    }

    [Fact]
    public void AFairyAtFullHitPointsScoresOnce()
    {
        var fairy = Spawn("Fairy", new Vector3(0, 0, 3));
        Run(3);
        // At full HP the fairy gives 50 points instead of a hit point, and no more over 3 s.
        Assert.Equal((3, 50), (GameManager.playerHP, gm.score));
        Assert.Empty(Live("RedBubble(Clone)"));
    }

    [Fact]
    public void AWarpGateComesFourteenCloserAndWhitensTheScreenWhenTouched()
    {
        var gate = Spawn("WarpGate", new Vector3(0, 0, 20));
        Frame();
        // The gate comes from z 20 to z 6 in one frame.
        Assert.True(Near(gate.transform.position, new Vector3(0, 0, 6)));
        // A y of 1050.2 is near the top edge, where the player meets the gate.
        Input.mousePosition = new Vector3(960, 1050.2f, 0);
        Run(0.5f);
        Assert.Single(Live("WhiteCurtain(Clone)"));
        // Touching the gate whitens the screen and gives 30 points. The gate is gone half a second
        // later.
        Assert.Equal(30, gm.score);
        Run(0.5f);
        Assert.True(gate == null);
    }

    [Fact]
    public void ANoteSpawnerTiltsItsNotesAndGoes()
    {
        var spawner = Spawn("NoteSpawner", new Vector3(0, 0, 20));
        Run(1.1f);
        // Each note's tilt is the angle of its local right axis in the x-y plane, in degrees.
        var tilts = Live("Note(Clone)").Select(note => note.transform.rotation * Vector3.right)
            .Select(right => System.MathF.Atan2(right.y, right.x) * 180 / System.MathF.PI).ToList();
        Assert.Equal(4, tilts.Count);
        // All four tilts lie between 0 and 90°, and at least one is clearly above 0.
        Assert.All(tilts, tilt => Assert.InRange(tilt, -0.01f, 90));
        Assert.Contains(tilts, tilt => tilt > 0.5f);
        Run(4);
        Assert.True(spawner == null);
    }

    [Fact]
    public void AFadingSpriteFadesInAndAfterItsTimerFadesOutAndGoes()
    {
        var sprite = Spawn(gm.scoreSprites[1], Vector3.zero);
        Run(1);
        // One second in, the alpha is about half.
        Assert.InRange(sprite.GetComponent<SpriteRenderer>().color.a, 0.45f, 0.55f);
        Run(5.5f);
        // By 6.5 s the sprite is fading out. By 7.5 s it is gone.
        Assert.InRange(sprite.GetComponent<SpriteRenderer>().color.a, 0.01f, 0.5f);
        Run(1);
        Assert.True(sprite == null);
    }

    [Fact]
    public void TheGameEnderFadesInOverFourSecondsAndQuits()
    {
        Spawn("GameEnder", Vector3.zero);
        // The ender quits between 3.9 s and 4.1 s.
        Run(3.9f);
        Assert.False(Application.quitCalled);
        Run(0.2f);
        Assert.True(Application.quitCalled);
    }

    [Fact]
    public void SelfDestructGoesAfterItsTimerOnlyWhileEnabledAndPositionCorrectionPlaces()
    {
        var (bubble, kept) = (Spawn(gm.bubblePrefab, Vector3.zero), Spawn(gm.bubblePrefab, Vector3.zero));
        // Disabling SelfDestruct keeps this copy alive, while the other copy goes between 0.9 s
        // and 1.1 s.
        kept.GetComponent<SelfDestruct>().enabled = false;
        var tonAn = Spawn(gm.tonAnSprite, Vector3.zero);
        Run(0.9f);
        Assert.True(bubble != null);
        // PositionCorrection moves the sprite to its desiredPos.
        Assert.True(Near(tonAn.transform.position, tonAn.GetComponent<PositionCorrection>().desiredPos));
        Run(0.2f);
        Assert.True(bubble == null && kept != null);
    }
}
