/*
 * A sword hit that collects every contact it is given, in order, so one damage object can span
 * several contacts.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwordDamage : Damage {
    public SwordDamage() : base() {
        AttackType = Type.Sword;
    }
    private List<Box2D.b2Contact> contactList = new List<Box2D.b2Contact>();

    public List<Box2D.b2Contact> ContactList {
        get { return contactList; }
        private set { contactList = value; }
    }

    public void Add(Box2D.b2Contact contact) {
        ContactList.Add(contact);
    }
}
