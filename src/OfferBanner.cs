/*
 * Serializable data holding an offer type and its banner sprites; the list is created with the
 * object so the second constructor can add its single sprite to it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

[Serializable]
public class OfferBanner
{
    public string OfferType;
    public List<Sprite> ImageList = new List<Sprite>();

    public OfferBanner() { }
    public OfferBanner(string _offertype, Sprite _image) {
        this.OfferType  = _offertype;
        this.ImageList.Add(_image);
    }
    public OfferBanner(string _offertype) {
        this.OfferType = _offertype;
    }
}
