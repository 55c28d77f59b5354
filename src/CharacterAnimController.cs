/*
 * Component exposing two inspector-assigned transforms, InstancePoint and Hand, with no behaviour
 * of its own.
 */
using DG.Tweening;
using EduUtils.Visual.FadeScreen;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using UnityEngine;

public class CharacterAnimController : MonoBehaviour
{
    public Transform InstancePoint;
    public Transform Hand;
}
