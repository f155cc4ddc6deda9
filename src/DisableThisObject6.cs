/*
 * Turns its game object off a set time after each activation: the length of the Animation clip if
 * Awake found an Animation component, otherwise TimeToDisable seconds.
 */
using System.Collections;
using UnityEngine;

// 定义时间到后启动Disable状态脚本
public class DisableThisObject6 : MonoBehaviour
{
    // 手动赋值为等待时间（秒）
    public float TimeToDisable = 5.0f;

    // 动画组件
    Animation ThisAnimation = null;

    // Awake 是在 Start 之前调用
    void Awake()
    {
        // 得到动画组件
        if (gameObject.GetComponent<Animation>())
        {
            // The component is cached once, so the coroutine only has to null-check ThisAnimation;
            // with no Animation it stays null and the manual delay is used.
            ThisAnimation = gameObject.GetComponent<Animation>();
        }
    }

    // 当对象Active的时候执行开始功能
    void OnEnable()
    {
        // 开始倒计时，到时间后让物体Disable
        StartCoroutine(DisableThisObject());
    }

    // 等待发送执行功能，到时间后停止执行，禁用该物体以备下次取用
    IEnumerator DisableThisObject()
    {
        while (true)
        {
            // 如果有动画，执行动画，动画完成后关闭游戏物体
            if (ThisAnimation != null)
            {
                // With a 1.2 s clip, the object turns off 1.2 s after being enabled. Deactivating
                // it stops the coroutine, so each OnEnable starts a fresh countdown.
                yield return new WaitForSeconds(ThisAnimation.clip.length);
                gameObject.SetActive(false);
            }

            // 如果没有动画，延迟手动赋予的时间进行关闭
            if (ThisAnimation == null)
            {
                yield return new WaitForSeconds(TimeToDisable);
                gameObject.SetActive(false);
            }
        }
    }
}
