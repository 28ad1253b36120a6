/*
 * Drives the fights through Play. Each test opens a fight with Play.Fight, which clicks the
 * dialogue through, or with Play.Story, which does not, and the defeat counts passed in are
 * written to EvolutionManager before the fight loads. It then feeds keys and clicks frame by frame
 * on the 0.02 s engine and checks positions, HP, colours, texts and the loaded scene. Play.Until
 * with clicking presses the mouse every frame, which is how several tests win a fight outright.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class FightTests
{
    [Fact]
    public void HoldingDOrAWalksThatWayFacingItAndReleasingStops()
    {
        Play.Fight(4, phase1Defeated: 3);
        var movement = Play.Find<CharacterMovement>("Player");
        var sprite = Play.Find<SpriteRenderer>("Player");
        Play.Hold(KeyCode.D, 0.5f);
        Engine.Run(0.5f);
        // Assert.Equal with precision 3 rounds both values to three decimals. The 0.5 s hold is 25
        // frames of 0.02 s.
        Assert.Equal(2, Play.Position("Player").x, 3);
        Assert.True(sprite.flipX);
        Assert.Equal(movement.rightColliderOffset, Play.Find<BoxCollider2D>("Player").offset.x);
        Assert.True(Play.Position("AttackPos").x > Play.Position("Player").x);
        Play.Hold(KeyCode.A, 0.3f);
        // No key is held during this run, so ending exactly on -4 also shows that releasing A
        // stops the player.
        Engine.Run(0.5f);
        Assert.Equal(-4, Play.Position("Player").x, 3);
        Assert.False(sprite.flipX);
        Assert.Equal(movement.leftColliderOffset, Play.Find<BoxCollider2D>("Player").offset.x);
        Assert.True(Play.Position("AttackPos").x < Play.Position("Player").x);
    }

    [Fact]
    public void SpaceOnTheGroundJumpsAndThePlayerComesBackDown()
    {
        Play.Fight(4, phase1Defeated: 3);
        Play.Press(KeyCode.Space);
        Engine.Frame();
        // Precision 0 rounds both values to whole units, so one frame of gravity from the physics
        // step (9.81 × 0.02 ≈ 0.2) would not break the comparison.
        Assert.Equal(Play.Find<CharacterMovement>("Player").jumpForce, Play.Find<Rigidbody2D>("Player").linearVelocityY, 0);
        Engine.Run(0.5f);
        Assert.True(Play.Position("Player").y > 4);
        Engine.Run(2);
        Assert.Equal(1, Play.Position("Player").y, 3);
    }

    [Fact]
    public void ThereIsNoSecondJumpBeforeLandingAndLandingAllowsTheNext()
    {
        Play.Fight(4, phase1Defeated: 3);
        var body = Play.Find<Rigidbody2D>("Player");
        Play.Press(KeyCode.Space);
        Engine.Run(0.6f);
        var rising = body.linearVelocityY;
        // At 0.6 s the player is still in the air. A second jump would raise the velocity, while
        // gravity alone lowers it by about 0.2 per frame.
        Play.Press(KeyCode.Space);
        Engine.Frame();
        Assert.True(body.linearVelocityY < rising);
        Engine.Run(2);
        Assert.True(Play.Find<CharacterMovement>("Player").onGround);
        Play.Press(KeyCode.Space);
        Engine.Run(0.5f);
        Assert.True(Play.Position("Player").y > 4);
    }

    [Fact]
    public void LeftShiftDashesTheWayThePlayerFacesAndIsInvincibleMeanwhile()
    {
        Play.Fight(4, phase1Defeated: 3);
        var attack = Play.Find<CharacterAttack>("Player");
        // Holding A for 0.1 s turns the player to face left, so the dash must go towards smaller
        // x.
        Play.Hold(KeyCode.A, 0.1f);
        Engine.Frame();
        var x = Play.Position("Player").x;
        Play.Press(KeyCode.LeftShift);
        Engine.Frame();
        Assert.True(attack.invincible);
        Engine.Run(0.3f);
        Assert.False(attack.invincible);
        Assert.InRange(x - Play.Position("Player").x, 4, 5);
    }

    [Fact]
    public void ThereIsNoSecondDashBeforeTheCooldownHasPassedAndThePlayerTouchesTheGround()
    {
        Play.Fight(4, phase1Defeated: 3);
        Play.Press(KeyCode.LeftShift);
        Engine.Run(1.5f);
        var x = Play.Position("Player").x;
        Play.Press(KeyCode.LeftShift);
        Engine.Run(0.3f);
        // This press comes 1.5 s after the first dash and moves nothing, because the cooldown has
        // not passed.
        Assert.Equal(x, Play.Position("Player").x);
        Play.Press(KeyCode.Space);
        Engine.Run(1);
        Play.Press(KeyCode.LeftShift);
        Engine.Run(0.3f);
        Assert.Equal(x, Play.Position("Player").x);
        Engine.Run(2);
        Play.Press(KeyCode.LeftShift);
        Engine.Run(0.3f);
        // Back on the ground and with enough time passed, the dash goes right, the way the player
        // has faced since the start, by 4 to 5 units.
        Assert.InRange(Play.Position("Player").x - x, 4, 5);
    }

    [Fact]
    public void AClickShowsTheSlashAndHurtsAnEnemyInRangeThatFlashes()
    {
        Play.Fight(4, phase1Defeated: 3);
        var enemy = Play.Find<EnemyAi>("Enemy");
        // Walking right for 0.5 s brings the enemy into reach. Press runs a single frame, so the
        // slash and the hit are checked before more time passes.
        Play.Hold(KeyCode.D, 0.5f);
        Play.Press(KeyCode.Mouse0);
        Assert.True(GameObject.Find("AttackShowed").activeSelf);
        Assert.Equal(50 - Play.Find<CharacterAttack>("Player").damage, enemy.HP);
        Assert.Equal(enemy.colorOnHit, Play.Find<SpriteRenderer>("Enemy").color);
        Engine.Run(0.2f);
        Assert.Equal(Color.white, Play.Find<SpriteRenderer>("Enemy").color);
    }

    [Fact]
    public void AStrikeMissesOutOfRangeAndNoneComesBeforeTheCooldown()
    {
        Play.Fight(4, phase1Defeated: 3);
        var enemy = Play.Find<EnemyAi>("Enemy");
        Play.Press(KeyCode.Mouse0);
        Assert.Equal(50, enemy.HP);
        Play.Hold(KeyCode.D, 0.5f);
        // This strike falls within the cooldown of the miss above, so it does nothing even though
        // the enemy is now in reach.
        Play.Press(KeyCode.Mouse0);
        Assert.Equal(50, enemy.HP);
        Engine.Run(1.5f);
        Play.Press(KeyCode.Mouse0);
        // After 1.5 s more a strike lands, and the enemy's 50 HP falls to 40.
        Assert.Equal(40, enemy.HP);
    }

    [Fact]
    public void AHitPlayerLosesHPBlinksAndIgnoresHitsWhileInvincible()
    {
        Play.Fight(6, phase1Defeated: 3, humanoidDefeated: 2);
        var player = Play.Find<CharacterAttack>("Player");
        Play.Until(() => player.HP < 100);
        Assert.Equal(90, player.HP);
        Assert.Equal(player.invincibleColor, Play.Find<SpriteRenderer>("Player").color);
        Engine.Run(0.3f);
        Assert.Equal(player.baseColor, Play.Find<SpriteRenderer>("Player").color);
        // With the 0.3 s above, 1.9 s pass and no further HP is lost.
        Engine.Run(1.6f);
        Assert.Equal(90, player.HP);
    }

    [Fact]
    public void APlayerAtNoHPDiesWithItsSoundAndTheFightLoadsAgain()
    {
        Play.Fight(6, phase1Defeated: 3, humanoidDefeated: 2);
        var player = GameObject.Find("Player");
        // Under the stub's == a destroyed object equals null, so the loop keeps running while no
        // Player is found and ends only once the reloaded scene holds a new one.
        Play.Until(() => GameObject.Find("Player") != player);
        Assert.Contains("(sound: player death)", Play.Output.ToString());
        Assert.Equal("fight 6", Play.Scene);
        Assert.Equal(100, Play.Find<CharacterAttack>("Player").HP);
    }

    [Fact]
    public void Phase1WalksToThePlayerWarnsAndRushesHurtingIt()
    {
        Play.Fight(1);
        var robot = Play.Find<Phase1>("Phase1");
        Assert.Equal(40, robot.HP);
        Engine.Frame();
        Assert.True(Play.Position("Phase1").x < 8);
        Play.Until(() => Play.Find<TMP_Text>("WarningText").text.StartsWith("Pozor bude přejíždět "));
        var player = Play.Find<CharacterAttack>("Player");
        // Waits for the first loss of HP after the warning, which must be exactly rushDamage.
        Play.Until(() => player.HP < 100);
        Assert.Equal(100 - robot.rushDamage, player.HP);
    }

    [Fact]
    public void Phase1TurnsBackToThePlayerAtAWall()
    {
        Play.Fight(1);
        Play.Hold(KeyCode.A, 0.3f);
        var body = Play.Find<Rigidbody2D>("Phase1");
        var before = 0f;
        Play.Until(() =>
        {
            // The condition runs once per frame, so before keeps the robot's horizontal velocity
            // from the last frame before "Wall hit!" was logged.
            if (!Play.Output.ToString().Contains("Wall hit!")) before = body.linearVelocityX;
            return Play.Output.ToString().Contains("Wall hit!");
        });
        Assert.True(before < 0);
        Assert.True(body.linearVelocityX > 0);
        Assert.True(Play.Position("Phase1").x < Play.Position("Player").x);
    }

    [Fact]
    public void Phase1FallsAfterEnoughStrikesAndTheSecondDayFollows()
    {
        Play.Fight(1);
        Play.Until(() => Play.Scene != "fight 1", clicking: true);
        Assert.Equal("Cutscene 2", Play.Scene);
        Assert.Equal(1, EvolutionManager.instance.phase1Defeated);
        Assert.Contains("(sound: final strike)", Play.Output.ToString());
    }

    [Fact]
    public void Phase1sSecondAndThirdDefeatsLeadToTheThirdAndFourthDays()
    {
        for (int defeated = 1; defeated <= 2; defeated++)
        {
            Play.Fight(defeated + 1, phase1Defeated: defeated);
            // Until returns within the same iteration, so the lambda sees the current value. For
            // example, defeated 1 plays fight 2 and expects Cutscene 3, and defeated 2 plays fight
            // 3 and expects Cutscene 4.
            Play.Until(() => Play.Scene != "fight " + (defeated + 1), clicking: true);
            Assert.Equal("Cutscene " + (defeated + 2), Play.Scene);
        }
    }

    [Fact]
    public void TheHumanoidWalksUpWarnsAndItsFistHurtsThePlayer()
    {
        Play.Fight(4, phase1Defeated: 3);
        var humanoid = Play.Find<EnemyAi>("Enemy");
        Play.Until(() => Play.Find<TMP_Text>("WarningText").text.StartsWith("Pozor! Pěst příchází"));
        Assert.True(Play.Position("Enemy").x < 8);
        var line = Play.Find<LineRenderer>("Enemy");
        Play.Until(() => line.enabled);
        Assert.Equal(Color.mediumVioletRed, line.startColor);
        // Point 0 lies fistLength to the right of point 1, to three decimals.
        Assert.Equal(humanoid.fistLength, line.GetPosition(0).x - line.GetPosition(1).x, 3);
        Engine.Frame();
        Assert.Equal(100 - humanoid.fistDamage, Play.Find<CharacterAttack>("Player").HP);
    }

    [Fact]
    public void TheHumanoidWarnsOfItsLaserAndFiresItAtAFarPlayer()
    {
        Play.Story("fight 4", phase1Defeated: 3);
        Engine.Run(20);
        Play.Until(() => Play.Find<TMP_Text>("WarningText").text.StartsWith("Pozor! lejzr přichází"), clicking: true);
        var line = Play.Find<LineRenderer>("Enemy");
        Play.Until(() => line.enabled);
        Assert.Equal(Color.blue, line.startColor);
        // The beam ends past the player on its left, and the player has lost exactly laserDamage.
        Assert.True(line.GetPosition(1).x < Play.Position("Player").x);
        Assert.Equal(100 - Play.Find<EnemyAi>("Enemy").laserDamage, Play.Find<CharacterAttack>("Player").HP);
    }

    [Fact]
    public void AHumanoidFallingDuringItsLaserWarningFiresNoMore()
    {
        Play.Story("fight 6", phase1Defeated: 3, humanoidDefeated: 2);
        Engine.Run(20);
        Play.Until(() => Play.Find<CharacterMovement>("Player").enabled, clicking: true);
        Play.Until(() => Play.Find<TMP_Text>("WarningText").text.StartsWith("Pozor! lejzr přichází"));
        var player = Play.Find<CharacterAttack>("Player");
        // Setting the HP to one strike's damage lets the next hit end the fight during the
        // warning.
        Play.Find<EnemyAi>("Enemy").HP = player.damage;
        Play.Hold(KeyCode.D, 0.5f);
        Play.Click();
        Assert.Contains("AfterAfterSixthDay", Play.Output.ToString());
        Engine.Run(6);
        // Six seconds later the warning is cleared and the player still has all 100 HP, so no
        // laser was fired.
        Assert.Equal("", Play.Find<TMP_Text>("WarningText").text);
        Assert.Equal(100, player.HP);
    }

    [Fact]
    public void TheHumanoidFallsAfterEnoughStrikesAndTheFifthDayFollows()
    {
        Play.Fight(4, phase1Defeated: 3);
        Play.Until(() => Play.Scene != "fight 4", clicking: true);
        Assert.Equal("Cutscene 5", Play.Scene);
        Assert.Equal(1, EvolutionManager.instance.humanoidDefeated);
    }

    [Fact]
    public void TheHumanoidGrowsWithItsDefeatsAndItsLastFallStartsTheLastDialogue()
    {
        Play.Fight(5, phase1Defeated: 3, humanoidDefeated: 1);
        // With one defeat behind it the humanoid starts with 100 HP, against 50 in fight 4.
        Assert.Equal(100, Play.Find<EnemyAi>("Enemy").HP);
        Play.Until(() => Play.Scene != "fight 5", clicking: true);
        Assert.Equal("Cutscene 6", Play.Scene);
        Play.Fight(6, phase1Defeated: 3, humanoidDefeated: 2);
        Play.Until(() => Play.Output.ToString().Contains("AfterAfterSixthDay"), clicking: true);
        Assert.True(GameObject.Find("Cadaver").activeSelf);
        Engine.Run(7);
        Assert.StartsWith("Uvědomil jsem si", Play.Find<TMP_Text>("EnemyText").text);
    }
}
