// Stand-in for the native half of the game's SWIG binding of Box2D 2.3 (the plugin Unity loaded): the extern "C"
// entry points that src/Box2D/Box2DPINVOKE.cs declares, built over Debian's libbox2d 2.4.1 as libBox2DShim.so.
// It bridges the 2.3 names the binding uses (userData through .pointer, SetActive as SetEnabled, the distance
// joint's frequencyHz/dampingRatio, the removed constants). C# bool arrives and leaves as a 4-byte int.
#include <box2d/box2d.h>
#include <box2d/b2_distance.h>
#include <box2d/b2_time_of_impact.h>
#include <cfloat>
#include <cmath>

#define X extern "C" __attribute__((visibility("default")))
typedef int B;

// A null object passed for a C++ reference is reported to C#, which rethrows it after the call.
static void (*nullCallback)(const char*);
X void SWIGRegisterNullCallback(void (*cb)(const char*)) { nullCallback = cb; }
template <class T> static T& ref(T* p, const char* f) {
	static T dummy;
	if (!p) { if (nullCallback) nullCallback(f); return dummy; }
	return *p;
}
#define R(p) ref(p, __func__)

#define NEW(C) X C* new_##C() { return new C(); }
#define DEL(C) X void delete_##C(C* o) { delete o; }
#define UPCAST(C, Base) X Base* C##_SWIGUpcast(C* o) { return o; }
#define VAL(C, F, T) X T C##_##F##_get(C* o) { return o->F; } X void C##_##F##_set(C* o, T v) { o->F = v; }
#define BOOL(C, F) X B C##_##F##_get(C* o) { return o->F; } X void C##_##F##_set(C* o, B v) { o->F = v != 0; }
#define VIEW(C, F, T) X T* C##_##F##_get(C* o) { return &o->F; } X void C##_##F##_set(C* o, T* v) { o->F = R(v); }
#define PTR(C, F, T) X T* C##_##F##_get(C* o) { return (T*)o->F; } X void C##_##F##_set(C* o, T* v) { o->F = v; }
#define ARRAY(C, F, T, N) X T* C##_##F##_get(C* o) { return o->F; } \
	X void C##_##F##_set(C* o, T* v) { for (int i = 0; i < N; i++) o->F[i] = v[i]; }
// Debian builds libbox2d with assertions on. Where Box2D's release build returns (or goes on) when the world is
// locked inside Step's callbacks, the shim returns the same way instead of aborting; SetActive is applied after the step.
#include <vector>
static thread_local std::vector<std::pair<b2Body*, bool>> pendingActive;
#define LOCKED(w) if ((w)->IsLocked()) return
// Names that Box2D itself declares get their symbol through an asm label.
#define XN(N, T, ARGS) X T x_##N ARGS __asm__(#N); T x_##N ARGS
#define CONST(N, T, V) X T N##_get() { return V; }

// Constants (Box2D.cs reads them all when first touched)
CONST(b2_pi, double, b2_pi) CONST(b2_maxManifoldPoints, int, b2_maxManifoldPoints)
CONST(b2_maxPolygonVertices, int, b2_maxPolygonVertices) CONST(b2_aabbExtension, double, b2_aabbExtension)
CONST(b2_aabbMultiplier, double, b2_aabbMultiplier) CONST(b2_linearSlop, double, b2_linearSlop)
CONST(b2_angularSlop, double, b2_angularSlop) CONST(b2_polygonRadius, double, b2_polygonRadius)
CONST(b2_maxSubSteps, int, b2_maxSubSteps) CONST(b2_maxTOIContacts, int, b2_maxTOIContacts)
CONST(b2_velocityThreshold, double, 1.0) CONST(b2_maxLinearCorrection, double, b2_maxLinearCorrection)
CONST(b2_maxAngularCorrection, double, b2_maxAngularCorrection) CONST(b2_maxTranslation, double, b2_maxTranslation)
CONST(b2_maxTranslationSquared, double, b2_maxTranslationSquared) CONST(b2_maxRotation, double, b2_maxRotation)
CONST(b2_maxRotationSquared, double, b2_maxRotationSquared) CONST(b2_baumgarte, double, b2_baumgarte)
CONST(b2_toiBaugarte, double, b2_toiBaumgarte) CONST(b2_timeToSleep, double, b2_timeToSleep)
CONST(b2_linearSleepTolerance, double, b2_linearSleepTolerance) CONST(b2_angularSleepTolerance, double, b2_angularSleepTolerance)
CONST(b2_nullNode, int, b2_nullNode) CONST(b2_chunkSize, int, 16 * 1024) CONST(b2_maxBlockSize, int, 640)
CONST(b2_blockSizes, int, b2_blockSizeCount) CONST(b2_chunkArrayIncrement, int, 128)
CONST(b2_nullFeature, unsigned char, b2_nullFeature) CONST(b2_stackSize, int, b2_stackSize)
CONST(b2_maxStackEntries, int, b2_maxStackEntries) CONST(b2_minPulleyLength, float, b2_minPulleyLength)
CONST(b2BroadPhase_e_nullProxy, int, b2BroadPhase::e_nullProxy)
CONST(b2Draw_e_shapeBit, int, b2Draw::e_shapeBit) CONST(b2Draw_e_jointBit, int, b2Draw::e_jointBit)
CONST(b2Draw_e_aabbBit, int, b2Draw::e_aabbBit) CONST(b2Draw_e_pairBit, int, b2Draw::e_pairBit)
CONST(b2Draw_e_centerOfMassBit, int, b2Draw::e_centerOfMassBit)
CONST(b2Vec2_zero, b2Vec2*, (b2Vec2*)&b2Vec2_zero) CONST(b2_version, b2Version*, &b2_version)
X void b2_version_set(b2Version* v) { b2_version = R(v); }

// Free functions
XN(b2Alloc, void*, (int size)) { return b2Alloc_Default(size); }
XN(b2Free, void, (void* p)) { b2Free_Default(p); }
XN(b2Log, void, (const char* s)) { b2Log("%s", s); }
XN(b2IsValid, B, (float x)) { return b2IsValid(x); }
X float b2InvSqrt(float x) { return 1.0f / sqrtf(x); }
XN(b2NextPowerOfTwo, unsigned, (unsigned x)) { return b2NextPowerOfTwo((uint32)x); }
XN(b2IsPowerOfTwo, B, (unsigned x)) { return b2IsPowerOfTwo((uint32)x); }
X float b2Dot__SWIG_0(b2Vec2* a, b2Vec2* b) { return b2Dot(R(a), R(b)); }
X float b2Dot__SWIG_1(b2Vec3* a, b2Vec3* b) { return b2Dot(R(a), R(b)); }
X float b2Cross__SWIG_0(b2Vec2* a, b2Vec2* b) { return b2Cross(R(a), R(b)); }
X b2Vec2* b2Cross__SWIG_1(b2Vec2* a, float s) { return new b2Vec2(b2Cross(R(a), s)); }
X b2Vec2* b2Cross__SWIG_2(float s, b2Vec2* a) { return new b2Vec2(b2Cross(s, R(a))); }
X b2Vec3* b2Cross__SWIG_3(b2Vec3* a, b2Vec3* b) { return new b2Vec3(b2Cross(R(a), R(b))); }
X b2Vec2* b2Mul__SWIG_0(b2Mat22* A, b2Vec2* v) { return new b2Vec2(b2Mul(R(A), R(v))); }
X b2Vec2* b2MulT__SWIG_0(b2Mat22* A, b2Vec2* v) { return new b2Vec2(b2MulT(R(A), R(v))); }
X b2Mat22* b2Mul__SWIG_1(b2Mat22* A, b2Mat22* B_) { return new b2Mat22(b2Mul(R(A), R(B_))); }
X b2Mat22* b2MulT__SWIG_1(b2Mat22* A, b2Mat22* B_) { return new b2Mat22(b2MulT(R(A), R(B_))); }
X b2Vec3* b2Mul__SWIG_2(b2Mat33* A, b2Vec3* v) { return new b2Vec3(b2Mul(R(A), R(v))); }
XN(b2Mul22, b2Vec2*, (b2Mat33* A, b2Vec2* v)) { return new b2Vec2(b2Mul22(R(A), R(v))); }
X b2Rot* b2Mul__SWIG_3(b2Rot* q, b2Rot* r) { return new b2Rot(b2Mul(R(q), R(r))); }
X b2Rot* b2MulT__SWIG_2(b2Rot* q, b2Rot* r) { return new b2Rot(b2MulT(R(q), R(r))); }
X b2Vec2* b2Mul__SWIG_4(b2Rot* q, b2Vec2* v) { return new b2Vec2(b2Mul(R(q), R(v))); }
X b2Vec2* b2MulT__SWIG_3(b2Rot* q, b2Vec2* v) { return new b2Vec2(b2MulT(R(q), R(v))); }
X b2Vec2* b2Mul__SWIG_5(b2Transform* T, b2Vec2* v) { return new b2Vec2(b2Mul(R(T), R(v))); }
X b2Vec2* b2MulT__SWIG_4(b2Transform* T, b2Vec2* v) { return new b2Vec2(b2MulT(R(T), R(v))); }
X b2Transform* b2Mul__SWIG_6(b2Transform* A, b2Transform* B_) { return new b2Transform(b2Mul(R(A), R(B_))); }
X b2Transform* b2MulT__SWIG_5(b2Transform* A, b2Transform* B_) { return new b2Transform(b2MulT(R(A), R(B_))); }
X b2Vec2* b2Abs__SWIG_1(b2Vec2* a) { return new b2Vec2(b2Abs(R(a))); }
X b2Mat22* b2Abs__SWIG_2(b2Mat22* A) { return new b2Mat22(b2Abs(R(A))); }
XN(b2Min, b2Vec2*, (b2Vec2* a, b2Vec2* b)) { return new b2Vec2(b2Min(R(a), R(b))); }
XN(b2Max, b2Vec2*, (b2Vec2* a, b2Vec2* b)) { return new b2Vec2(b2Max(R(a), R(b))); }
XN(b2Clamp, b2Vec2*, (b2Vec2* a, b2Vec2* lo, b2Vec2* hi)) { return new b2Vec2(b2Clamp(R(a), R(lo), R(hi))); }
X float b2Distance__SWIG_0(b2Vec2* a, b2Vec2* b) { return b2Distance(R(a), R(b)); }
XN(b2DistanceSquared, float, (b2Vec2* a, b2Vec2* b)) { return b2DistanceSquared(R(a), R(b)); }
X void b2Distance__SWIG_1(b2DistanceOutput* o, b2SimplexCache* c, b2DistanceInput* i) { b2Distance(o, c, i); }
XN(b2TimeOfImpact, void, (b2TOIOutput* o, b2TOIInput* i)) { b2TimeOfImpact(o, i); }
XN(b2GetPointStates, void, (b2PointState* s1, b2PointState* s2, b2Manifold* m1, b2Manifold* m2)) { b2GetPointStates(s1, s2, m1, m2); }
XN(b2CollideCircles, void, (b2Manifold* m, b2CircleShape* a, b2Transform* xa, b2CircleShape* b, b2Transform* xb)) { b2CollideCircles(m, a, R(xa), b, R(xb)); }
XN(b2CollidePolygonAndCircle, void, (b2Manifold* m, b2PolygonShape* a, b2Transform* xa, b2CircleShape* b, b2Transform* xb)) { b2CollidePolygonAndCircle(m, a, R(xa), b, R(xb)); }
XN(b2CollidePolygons, void, (b2Manifold* m, b2PolygonShape* a, b2Transform* xa, b2PolygonShape* b, b2Transform* xb)) { b2CollidePolygons(m, a, R(xa), b, R(xb)); }
XN(b2CollideEdgeAndCircle, void, (b2Manifold* m, b2EdgeShape* a, b2Transform* xa, b2CircleShape* b, b2Transform* xb)) { b2CollideEdgeAndCircle(m, a, R(xa), b, R(xb)); }
XN(b2CollideEdgeAndPolygon, void, (b2Manifold* m, b2EdgeShape* a, b2Transform* xa, b2PolygonShape* b, b2Transform* xb)) { b2CollideEdgeAndPolygon(m, a, R(xa), b, R(xb)); }
XN(b2ClipSegmentToLine, int, (b2ClipVertex* out, b2ClipVertex* in, b2Vec2* n, float offset, int index)) { return b2ClipSegmentToLine(out, in, R(n), offset, index); }
X B b2TestOverlap__SWIG_0(b2Shape* a, int ia, b2Shape* b, int ib, b2Transform* xa, b2Transform* xb) { return b2TestOverlap(a, ia, b, ib, R(xa), R(xb)); }
X B b2TestOverlap__SWIG_1(b2AABB* a, b2AABB* b) { return b2TestOverlap(R(a), R(b)); }
XN(b2PairLessThan, B, (b2Pair* a, b2Pair* b)) {
	b2Pair &x = R(a), &y = R(b);
	return x.proxyIdA < y.proxyIdA || (x.proxyIdA == y.proxyIdA && x.proxyIdB < y.proxyIdB);
}
XN(b2MixFriction, float, (float a, float b)) { return b2MixFriction(a, b); }
XN(b2MixRestitution, float, (float a, float b)) { return b2MixRestitution(a, b); }

// Math types
X b2Vec2* new_b2Vec2__SWIG_0() { return new b2Vec2(); }
X b2Vec2* new_b2Vec2__SWIG_1(float x, float y) { return new b2Vec2(x, y); }
DEL(b2Vec2) VAL(b2Vec2, x, float) VAL(b2Vec2, y, float)
X void b2Vec2_Set(b2Vec2* o, float x, float y) { o->Set(x, y); }
X float b2Vec2_Length(b2Vec2* o) { return o->Length(); }
X float b2Vec2_LengthSquared(b2Vec2* o) { return o->LengthSquared(); }
X float b2Vec2_Normalize(b2Vec2* o) { return o->Normalize(); }
X b2Vec3* new_b2Vec3__SWIG_0() { return new b2Vec3(); }
X b2Vec3* new_b2Vec3__SWIG_1(float x, float y, float z) { return new b2Vec3(x, y, z); }
DEL(b2Vec3) VAL(b2Vec3, x, float) VAL(b2Vec3, y, float) VAL(b2Vec3, z, float)
X void b2Vec3_Set(b2Vec3* o, float x, float y, float z) { o->Set(x, y, z); }
X void b2Vec3_SetZero(b2Vec3* o) { o->SetZero(); }
X b2Rot* new_b2Rot__SWIG_0() { return new b2Rot(); }
X b2Rot* new_b2Rot__SWIG_1(float angle) { return new b2Rot(angle); }
DEL(b2Rot) VAL(b2Rot, s, float) VAL(b2Rot, c, float)
X void b2Rot_Set(b2Rot* o, float angle) { o->Set(angle); }
X void b2Rot_SetIdentity(b2Rot* o) { o->SetIdentity(); }
X float b2Rot_GetAngle(b2Rot* o) { return o->GetAngle(); }
X b2Vec2* b2Rot_GetXAxis(b2Rot* o) { return new b2Vec2(o->GetXAxis()); }
X b2Vec2* b2Rot_GetYAxis(b2Rot* o) { return new b2Vec2(o->GetYAxis()); }
X b2Transform* new_b2Transform__SWIG_0() { return new b2Transform(); }
X b2Transform* new_b2Transform__SWIG_1(b2Vec2* p, b2Rot* q) { return new b2Transform(R(p), R(q)); }
DEL(b2Transform) VIEW(b2Transform, p, b2Vec2) VIEW(b2Transform, q, b2Rot)
X void b2Transform_Set(b2Transform* o, b2Vec2* p, float angle) { o->Set(R(p), angle); }
X void b2Transform_SetIdentity(b2Transform* o) { o->SetIdentity(); }
NEW(b2AABB) DEL(b2AABB) VIEW(b2AABB, lowerBound, b2Vec2) VIEW(b2AABB, upperBound, b2Vec2)
DEL(b2Mat22) DEL(b2Mat33) DEL(b2Pair) DEL(b2Position) DEL(b2ClipVertex) DEL(b2Color) DEL(b2MassData)
DEL(b2DistanceInput) DEL(b2DistanceOutput) DEL(b2TOIInput) DEL(b2TOIOutput) DEL(b2BlockAllocator)
DEL(b2ContactEdge) DEL(b2Manifold) DEL(b2ContactImpulse)

// World
X b2World* new_b2World(b2Vec2* gravity) { return new b2World(R(gravity)); }
DEL(b2World)
X void b2World_SetContactListener(b2World* w, b2ContactListener* l) { w->SetContactListener(l); }
X b2Body* b2World_CreateBody(b2World* w, b2BodyDef* d) { LOCKED(w) nullptr; return w->CreateBody(d); }
X void b2World_DestroyBody(b2World* w, b2Body* b) { LOCKED(w); w->DestroyBody(b); }
X void b2World_DestroyJoint(b2World* w, b2Joint* j) { LOCKED(w); w->DestroyJoint(j); }
X void b2World_Step(b2World* w, float dt, int vi, int pi) {
	w->Step(dt, vi, pi);
	for (auto& a : pendingActive) a.first->SetEnabled(a.second);
	pendingActive.clear();
}
X void b2World_QueryAABB(b2World* w, b2QueryCallback* cb, b2AABB* aabb) { w->QueryAABB(cb, R(aabb)); }
X void b2World_RayCast(b2World* w, b2RayCastCallback* cb, b2Vec2* p1, b2Vec2* p2) {
	b2Vec2 &a = R(p1), &b = R(p2);
	if (b2DistanceSquared(a, b) > 0) w->RayCast(cb, a, b); // a zero-length ray hits nothing
}

// 2.3's soft distance joint: frequencyHz > 0 makes a spring about length, 0 a rigid rod.
struct DistanceJointDef23 : b2DistanceJointDef { float frequencyHz = 0, dampingRatio = 0; };
X b2Joint* b2World_CreateJoint(b2World* w, b2JointDef* d) {
	LOCKED(w) nullptr;
	if (d->type == e_distanceJoint) {
		DistanceJointDef23* dd = static_cast<DistanceJointDef23*>(d);
		if (dd->frequencyHz > 0) {
			b2LinearStiffness(dd->stiffness, dd->damping, dd->frequencyHz, dd->dampingRatio, d->bodyA, d->bodyB);
			dd->minLength = 0;
			dd->maxLength = FLT_MAX;
		} else {
			dd->stiffness = dd->damping = 0;
			dd->minLength = dd->maxLength = dd->length;
		}
	}
	return w->CreateJoint(d);
}

// Body
NEW(b2BodyDef) DEL(b2BodyDef) VIEW(b2BodyDef, position, b2Vec2) VAL(b2BodyDef, angle, float) VAL(b2BodyDef, gravityScale, float)
X int b2BodyDef_type_get(b2BodyDef* o) { return o->type; }
X void b2BodyDef_type_set(b2BodyDef* o, int t) { o->type = (b2BodyType)t; }
X b2Fixture* b2Body_CreateFixture__SWIG_0(b2Body* b, b2FixtureDef* d) { LOCKED(b->GetWorld()) nullptr; return b->CreateFixture(d); }
X void b2Body_DestroyFixture(b2Body* b, b2Fixture* f) { LOCKED(b->GetWorld()); b->DestroyFixture(f); }
X void b2Body_SetTransform(b2Body* b, b2Vec2* p, float a) { b2Vec2& v = R(p); LOCKED(b->GetWorld()); b->SetTransform(v, a); }
X b2Transform* b2Body_GetTransform(b2Body* b) { return (b2Transform*)&b->GetTransform(); }
X b2Vec2* b2Body_GetPosition(b2Body* b) { return (b2Vec2*)&b->GetPosition(); }
X float b2Body_GetAngle(b2Body* b) { return b->GetAngle(); }
X b2Vec2* b2Body_GetWorldCenter(b2Body* b) { return (b2Vec2*)&b->GetWorldCenter(); }
X void b2Body_SetLinearVelocity(b2Body* b, b2Vec2* v) { b->SetLinearVelocity(R(v)); }
X b2Vec2* b2Body_GetLinearVelocity(b2Body* b) { return (b2Vec2*)&b->GetLinearVelocity(); }
X void b2Body_SetAngularVelocity(b2Body* b, float w) { b->SetAngularVelocity(w); }
X float b2Body_GetAngularVelocity(b2Body* b) { return b->GetAngularVelocity(); }
X void b2Body_ApplyLinearImpulse(b2Body* b, b2Vec2* i, b2Vec2* p, B wake) { b->ApplyLinearImpulse(R(i), R(p), wake != 0); }
X float b2Body_GetMass(b2Body* b) { return b->GetMass(); }
X void b2Body_SetGravityScale(b2Body* b, float s) { b->SetGravityScale(s); }
X void b2Body_SetAngularDamping(b2Body* b, float d) { b->SetAngularDamping(d); }
X void b2Body_SetType(b2Body* b, int t) { LOCKED(b->GetWorld()); b->SetType((b2BodyType)t); }
X void b2Body_SetBullet(b2Body* b, B f) { b->SetBullet(f != 0); }
X void b2Body_SetAwake(b2Body* b, B f) { b->SetAwake(f != 0); }
X void b2Body_SetActive(b2Body* b, B f) {
	if (b->GetWorld()->IsLocked()) pendingActive.push_back({b, f != 0});
	else b->SetEnabled(f != 0);
}
X B b2Body_IsActive(b2Body* b) { return b->IsEnabled(); }
X void b2Body_SetFixedRotation(b2Body* b, B f) { b->SetFixedRotation(f != 0); }
X b2Fixture* b2Body_GetFixtureList__SWIG_0(b2Body* b) { return b->GetFixtureList(); }
X b2ContactEdge* b2Body_GetContactList__SWIG_0(b2Body* b) { return b->GetContactList(); }
X void* b2Body_GetUserData(b2Body* b) { return (void*)b->GetUserData().pointer; }
X void b2Body_SetUserData(b2Body* b, void* p) { b->GetUserData().pointer = (uintptr_t)p; }

// Fixture
NEW(b2FixtureDef) DEL(b2FixtureDef) VAL(b2FixtureDef, friction, float) VAL(b2FixtureDef, restitution, float)
VAL(b2FixtureDef, density, float) BOOL(b2FixtureDef, isSensor) VIEW(b2FixtureDef, filter, b2Filter) PTR(b2FixtureDef, shape, b2Shape)
X void* b2FixtureDef_userData_get(b2FixtureDef* o) { return (void*)o->userData.pointer; }
X void b2FixtureDef_userData_set(b2FixtureDef* o, void* p) { o->userData.pointer = (uintptr_t)p; }
NEW(b2Filter) DEL(b2Filter) VAL(b2Filter, categoryBits, uint16) VAL(b2Filter, maskBits, uint16)
X b2Shape* b2Fixture_GetShape__SWIG_0(b2Fixture* f) { return f->GetShape(); }
X void b2Fixture_SetSensor(b2Fixture* f, B s) { f->SetSensor(s != 0); }
X B b2Fixture_IsSensor(b2Fixture* f) { return f->IsSensor(); }
X void b2Fixture_SetFilterData(b2Fixture* f, b2Filter* filter) { f->SetFilterData(R(filter)); }
X b2Body* b2Fixture_GetBody__SWIG_0(b2Fixture* f) { return f->GetBody(); }
X void* b2Fixture_GetUserData(b2Fixture* f) { return (void*)f->GetUserData().pointer; }
X void b2Fixture_SetUserData(b2Fixture* f, void* p) { f->GetUserData().pointer = (uintptr_t)p; }
X void b2Fixture_SetFriction(b2Fixture* f, float v) { f->SetFriction(v); }

// Shapes
DEL(b2Shape) VAL(b2Shape, m_radius, float)
X b2Shape* b2Shape_Clone(b2Shape* s, b2BlockAllocator* a) { return s->Clone(a); }
X int b2Shape_GetChildCount(b2Shape* s) { return s->GetChildCount(); }
X B b2Shape_TestPoint(b2Shape* s, b2Transform* xf, b2Vec2* p) { return s->TestPoint(R(xf), R(p)); }
X B b2Shape_RayCast(b2Shape* s, b2RayCastOutput* o, b2RayCastInput* i, b2Transform* xf, int c) { return s->RayCast(o, R(i), R(xf), c); }
X void b2Shape_ComputeAABB(b2Shape* s, b2AABB* aabb, b2Transform* xf, int c) { s->ComputeAABB(aabb, R(xf), c); }
X void b2Shape_ComputeMass(b2Shape* s, b2MassData* md, float density) { s->ComputeMass(md, density); }
NEW(b2PolygonShape) DEL(b2PolygonShape) UPCAST(b2PolygonShape, b2Shape)
X void b2PolygonShape_SetAsBox__SWIG_1(b2PolygonShape* s, float hx, float hy, b2Vec2* c, float a) { s->SetAsBox(hx, hy, R(c), a); }
X b2PolygonShape* b2PolygonShape_GetShape(b2Shape* s) { return s && s->GetType() == b2Shape::e_polygon ? (b2PolygonShape*)s : nullptr; }
NEW(b2CircleShape) DEL(b2CircleShape) UPCAST(b2CircleShape, b2Shape) VIEW(b2CircleShape, m_p, b2Vec2)
NEW(b2EdgeShape) DEL(b2EdgeShape) UPCAST(b2EdgeShape, b2Shape)
VIEW(b2EdgeShape, m_vertex0, b2Vec2) VIEW(b2EdgeShape, m_vertex1, b2Vec2) VIEW(b2EdgeShape, m_vertex2, b2Vec2) VIEW(b2EdgeShape, m_vertex3, b2Vec2)
X void b2EdgeShape_Set(b2EdgeShape* s, b2Vec2* v1, b2Vec2* v2) { s->SetTwoSided(R(v1), R(v2)); }
X B b2EdgeShape_m_hasVertex0_get(b2EdgeShape* s) { return s->m_oneSided; }
X void b2EdgeShape_m_hasVertex0_set(b2EdgeShape* s, B v) { s->m_oneSided = v != 0; }
X B b2EdgeShape_m_hasVertex3_get(b2EdgeShape* s) { return s->m_oneSided; }
X void b2EdgeShape_m_hasVertex3_set(b2EdgeShape* s, B v) { s->m_oneSided = v != 0; }
X b2Shape* b2EdgeShape_Clone(b2EdgeShape* s, b2BlockAllocator* a) { return s->Clone(a); }
X int b2EdgeShape_GetChildCount(b2EdgeShape* s) { return s->GetChildCount(); }
X B b2EdgeShape_TestPoint(b2EdgeShape* s, b2Transform* xf, b2Vec2* p) { return s->TestPoint(R(xf), R(p)); }
X B b2EdgeShape_RayCast(b2EdgeShape* s, b2RayCastOutput* o, b2RayCastInput* i, b2Transform* xf, int c) { return s->RayCast(o, R(i), R(xf), c); }
X void b2EdgeShape_ComputeAABB(b2EdgeShape* s, b2AABB* aabb, b2Transform* xf, int c) { s->ComputeAABB(aabb, R(xf), c); }
X void b2EdgeShape_ComputeMass(b2EdgeShape* s, b2MassData* md, float density) { s->ComputeMass(md, density); }
X b2EdgeShape* b2EdgeShape_GetShape(b2Shape* s) { return s && s->GetType() == b2Shape::e_edge ? (b2EdgeShape*)s : nullptr; }

// Contacts
X void b2Contact_GetWorldManifold(b2Contact* c, b2WorldManifold* m) { c->GetWorldManifold(m); }
X B b2Contact_IsTouching(b2Contact* c) { return c->IsTouching(); }
X void b2Contact_SetEnabled(b2Contact* c, B f) { c->SetEnabled(f != 0); }
X B b2Contact_IsEnabled(b2Contact* c) { return c->IsEnabled(); }
X b2Fixture* b2Contact_GetFixtureA__SWIG_0(b2Contact* c) { return c->GetFixtureA(); }
X b2Fixture* b2Contact_GetFixtureB__SWIG_0(b2Contact* c) { return c->GetFixtureB(); }
X void b2Contact_SetFriction(b2Contact* c, float f) { c->SetFriction(f); }
X void b2Contact_SetRestitution(b2Contact* c, float r) { c->SetRestitution(r); }
NEW(b2WorldManifold) DEL(b2WorldManifold) VIEW(b2WorldManifold, normal, b2Vec2) ARRAY(b2WorldManifold, points, b2Vec2, b2_maxManifoldPoints)

// Callbacks: C# connects one delegate per overridden method; the first argument is the native object itself.
struct QueryCallback : b2QueryCallback {
	B (*report)(void*, b2Fixture*) = nullptr;
	bool ReportFixture(b2Fixture* f) override { return report && report(this, f); }
};
X b2QueryCallback* new_b2QueryCallback() { return new QueryCallback(); }
DEL(b2QueryCallback)
X void b2QueryCallback_director_connect(b2QueryCallback* o, B (*report)(void*, b2Fixture*)) { static_cast<QueryCallback*>(o)->report = report; }
X B b2QueryCallback_ReportFixture(b2QueryCallback*, b2QueryCallback*, b2Fixture*) { return 0; }
struct RayCastCallback : b2RayCastCallback {
	float (*report)(void*, b2Fixture*, void*, void*, float) = nullptr;
	float ReportFixture(b2Fixture* f, const b2Vec2& p, const b2Vec2& n, float fraction) override {
		return report ? report(this, f, (void*)&p, (void*)&n, fraction) : 0;
	}
};
X b2RayCastCallback* new_b2RayCastCallback() { return new RayCastCallback(); }
DEL(b2RayCastCallback)
X void b2RayCastCallback_director_connect(b2RayCastCallback* o, float (*report)(void*, b2Fixture*, void*, void*, float)) {
	static_cast<RayCastCallback*>(o)->report = report;
}
X float b2RayCastCallback_ReportFixture(b2RayCastCallback*, b2RayCastCallback*, b2Fixture*, b2Vec2* p, b2Vec2* n, float) { R(p); R(n); return 0; }
struct ContactListener : b2ContactListener {
	void (*begin)(void*, b2Contact*) = nullptr;
	void (*end)(void*, b2Contact*) = nullptr;
	void (*pre)(void*, b2Contact*, const b2Manifold*) = nullptr;
	void (*post)(void*, b2Contact*, const b2ContactImpulse*) = nullptr;
	void BeginContact(b2Contact* c) override { if (begin) begin(this, c); }
	void EndContact(b2Contact* c) override { if (end) end(this, c); }
	void PreSolve(b2Contact* c, const b2Manifold* m) override { if (pre) pre(this, c, m); }
	void PostSolve(b2Contact* c, const b2ContactImpulse* i) override { if (post) post(this, c, i); }
};
X b2ContactListener* new_b2ContactListener() { return new ContactListener(); }
DEL(b2ContactListener)
X void b2ContactListener_director_connect(b2ContactListener* o, void (*b)(void*, b2Contact*), void (*e)(void*, b2Contact*),
	void (*pre)(void*, b2Contact*, const b2Manifold*), void (*post)(void*, b2Contact*, const b2ContactImpulse*)) {
	ContactListener* l = static_cast<ContactListener*>(o);
	l->begin = b; l->end = e; l->pre = pre; l->post = post;
}
NEW(b2RayCastInput) DEL(b2RayCastInput) VIEW(b2RayCastInput, p1, b2Vec2) VIEW(b2RayCastInput, p2, b2Vec2) VAL(b2RayCastInput, maxFraction, float)
NEW(b2RayCastOutput) DEL(b2RayCastOutput) VIEW(b2RayCastOutput, normal, b2Vec2) VAL(b2RayCastOutput, fraction, float)

// Joints
X b2Vec2* b2Joint_GetAnchorA(b2Joint* j) { return new b2Vec2(j->GetAnchorA()); }
X b2Vec2* b2Joint_GetAnchorB(b2Joint* j) { return new b2Vec2(j->GetAnchorB()); }
X b2Vec2* b2Joint_GetReactionForce(b2Joint* j, float inv_dt) { return new b2Vec2(j->GetReactionForce(inv_dt)); }
X float b2Joint_GetReactionTorque(b2Joint* j, float inv_dt) { return j->GetReactionTorque(inv_dt); }
X void b2Joint_Dump(b2Joint* j) { j->Dump(); }
DEL(b2JointDef) PTR(b2JointDef, bodyA, b2Body) PTR(b2JointDef, bodyB, b2Body)
typedef DistanceJointDef23 DJD;
X DJD* new_b2DistanceJointDef() { return new DJD(); }
X void delete_b2DistanceJointDef(DJD* o) { delete o; }
X b2JointDef* b2DistanceJointDef_SWIGUpcast(DJD* o) { return o; }
X b2Vec2* b2DistanceJointDef_localAnchorA_get(DJD* o) { return &o->localAnchorA; }
X void b2DistanceJointDef_localAnchorA_set(DJD* o, b2Vec2* v) { o->localAnchorA = R(v); }
X b2Vec2* b2DistanceJointDef_localAnchorB_get(DJD* o) { return &o->localAnchorB; }
X void b2DistanceJointDef_localAnchorB_set(DJD* o, b2Vec2* v) { o->localAnchorB = R(v); }
X float b2DistanceJointDef_length_get(DJD* o) { return o->length; }
X void b2DistanceJointDef_length_set(DJD* o, float v) { o->length = v; }
X float b2DistanceJointDef_frequencyHz_get(DJD* o) { return o->frequencyHz; }
X void b2DistanceJointDef_frequencyHz_set(DJD* o, float v) { o->frequencyHz = v; }
X float b2DistanceJointDef_dampingRatio_get(DJD* o) { return o->dampingRatio; }
X void b2DistanceJointDef_dampingRatio_set(DJD* o, float v) { o->dampingRatio = v; }
NEW(b2PrismaticJointDef) DEL(b2PrismaticJointDef) UPCAST(b2PrismaticJointDef, b2JointDef)
X void b2PrismaticJointDef_Initialize(b2PrismaticJointDef* d, b2Body* a, b2Body* b, b2Vec2* anchor, b2Vec2* axis) { d->Initialize(a, b, R(anchor), R(axis)); }
VIEW(b2PrismaticJointDef, localAnchorA, b2Vec2) VIEW(b2PrismaticJointDef, localAnchorB, b2Vec2) VIEW(b2PrismaticJointDef, localAxisA, b2Vec2)
VAL(b2PrismaticJointDef, referenceAngle, float) BOOL(b2PrismaticJointDef, enableLimit) VAL(b2PrismaticJointDef, lowerTranslation, float)
VAL(b2PrismaticJointDef, upperTranslation, float) BOOL(b2PrismaticJointDef, enableMotor) VAL(b2PrismaticJointDef, maxMotorForce, float)
VAL(b2PrismaticJointDef, motorSpeed, float)
NEW(b2RevoluteJointDef) DEL(b2RevoluteJointDef) UPCAST(b2RevoluteJointDef, b2JointDef)
X void b2RevoluteJointDef_Initialize(b2RevoluteJointDef* d, b2Body* a, b2Body* b, b2Vec2* anchor) { d->Initialize(a, b, R(anchor)); }
VIEW(b2RevoluteJointDef, localAnchorA, b2Vec2) VIEW(b2RevoluteJointDef, localAnchorB, b2Vec2) VAL(b2RevoluteJointDef, referenceAngle, float)
BOOL(b2RevoluteJointDef, enableLimit) VAL(b2RevoluteJointDef, lowerAngle, float) VAL(b2RevoluteJointDef, upperAngle, float)
BOOL(b2RevoluteJointDef, enableMotor) VAL(b2RevoluteJointDef, motorSpeed, float) VAL(b2RevoluteJointDef, maxMotorTorque, float)
DEL(b2RevoluteJoint) UPCAST(b2RevoluteJoint, b2Joint)
X b2Vec2* b2RevoluteJoint_GetAnchorA(b2RevoluteJoint* j) { return new b2Vec2(j->GetAnchorA()); }
X b2Vec2* b2RevoluteJoint_GetAnchorB(b2RevoluteJoint* j) { return new b2Vec2(j->GetAnchorB()); }
X b2Vec2* b2RevoluteJoint_GetLocalAnchorA(b2RevoluteJoint* j) { return (b2Vec2*)&j->GetLocalAnchorA(); }
X b2Vec2* b2RevoluteJoint_GetLocalAnchorB(b2RevoluteJoint* j) { return (b2Vec2*)&j->GetLocalAnchorB(); }
X float b2RevoluteJoint_GetReferenceAngle(b2RevoluteJoint* j) { return j->GetReferenceAngle(); }
X float b2RevoluteJoint_GetJointAngle(b2RevoluteJoint* j) { return j->GetJointAngle(); }
X float b2RevoluteJoint_GetJointSpeed(b2RevoluteJoint* j) { return j->GetJointSpeed(); }
X B b2RevoluteJoint_IsLimitEnabled(b2RevoluteJoint* j) { return j->IsLimitEnabled(); }
X void b2RevoluteJoint_EnableLimit(b2RevoluteJoint* j, B f) { j->EnableLimit(f != 0); }
X float b2RevoluteJoint_GetLowerLimit(b2RevoluteJoint* j) { return j->GetLowerLimit(); }
X float b2RevoluteJoint_GetUpperLimit(b2RevoluteJoint* j) { return j->GetUpperLimit(); }
X void b2RevoluteJoint_SetLimits(b2RevoluteJoint* j, float lo, float hi) { j->SetLimits(lo, hi); }
X B b2RevoluteJoint_IsMotorEnabled(b2RevoluteJoint* j) { return j->IsMotorEnabled(); }
X void b2RevoluteJoint_EnableMotor(b2RevoluteJoint* j, B f) { j->EnableMotor(f != 0); }
X void b2RevoluteJoint_SetMotorSpeed(b2RevoluteJoint* j, float s) { j->SetMotorSpeed(s); }
X float b2RevoluteJoint_GetMotorSpeed(b2RevoluteJoint* j) { return j->GetMotorSpeed(); }
X void b2RevoluteJoint_SetMaxMotorTorque(b2RevoluteJoint* j, float t) { j->SetMaxMotorTorque(t); }
X float b2RevoluteJoint_GetMaxMotorTorque(b2RevoluteJoint* j) { return j->GetMaxMotorTorque(); }
X b2Vec2* b2RevoluteJoint_GetReactionForce(b2RevoluteJoint* j, float inv_dt) { return new b2Vec2(j->GetReactionForce(inv_dt)); }
X float b2RevoluteJoint_GetReactionTorque(b2RevoluteJoint* j, float inv_dt) { return j->GetReactionTorque(inv_dt); }
X float b2RevoluteJoint_GetMotorTorque(b2RevoluteJoint* j, float inv_dt) { return j->GetMotorTorque(inv_dt); }
X void b2RevoluteJoint_Dump(b2RevoluteJoint* j) { j->Dump(); }

// Broad phase, tree and the other internals the binding exposes
NEW(b2BroadPhase) DEL(b2BroadPhase)
X int b2BroadPhase_CreateProxy(b2BroadPhase* o, b2AABB* aabb, void* ud) { return o->CreateProxy(R(aabb), ud); }
X void b2BroadPhase_DestroyProxy(b2BroadPhase* o, int id) { o->DestroyProxy(id); }
X void b2BroadPhase_MoveProxy(b2BroadPhase* o, int id, b2AABB* aabb, b2Vec2* d) { o->MoveProxy(id, R(aabb), R(d)); }
X void b2BroadPhase_TouchProxy(b2BroadPhase* o, int id) { o->TouchProxy(id); }
X b2AABB* b2BroadPhase_GetFatAABB(b2BroadPhase* o, int id) { return (b2AABB*)&o->GetFatAABB(id); }
X void* b2BroadPhase_GetUserData(b2BroadPhase* o, int id) { return o->GetUserData(id); }
X B b2BroadPhase_TestOverlap(b2BroadPhase* o, int a, int b) { return o->TestOverlap(a, b); }
X int b2BroadPhase_GetProxyCount(b2BroadPhase* o) { return o->GetProxyCount(); }
X int b2BroadPhase_GetTreeHeight(b2BroadPhase* o) { return o->GetTreeHeight(); }
X int b2BroadPhase_GetTreeBalance(b2BroadPhase* o) { return o->GetTreeBalance(); }
X float b2BroadPhase_GetTreeQuality(b2BroadPhase* o) { return o->GetTreeQuality(); }
NEW(b2DynamicTree) DEL(b2DynamicTree)
X int b2DynamicTree_CreateProxy(b2DynamicTree* o, b2AABB* aabb, void* ud) { return o->CreateProxy(R(aabb), ud); }
X void b2DynamicTree_DestroyProxy(b2DynamicTree* o, int id) { o->DestroyProxy(id); }
X B b2DynamicTree_MoveProxy(b2DynamicTree* o, int id, b2AABB* aabb, b2Vec2* d) { return o->MoveProxy(id, R(aabb), R(d)); }
X void* b2DynamicTree_GetUserData(b2DynamicTree* o, int id) { return o->GetUserData(id); }
X b2AABB* b2DynamicTree_GetFatAABB(b2DynamicTree* o, int id) { return (b2AABB*)&o->GetFatAABB(id); }
X void b2DynamicTree_Validate(b2DynamicTree* o) { o->Validate(); }
X int b2DynamicTree_GetHeight(b2DynamicTree* o) { return o->GetHeight(); }
X int b2DynamicTree_GetMaxBalance(b2DynamicTree* o) { return o->GetMaxBalance(); }
X float b2DynamicTree_GetAreaRatio(b2DynamicTree* o) { return o->GetAreaRatio(); }
X void b2DynamicTree_RebuildBottomUp(b2DynamicTree* o) { o->RebuildBottomUp(); }
NEW(b2TreeNode) DEL(b2TreeNode) VIEW(b2TreeNode, aabb, b2AABB) VAL(b2TreeNode, userData, void*) VAL(b2TreeNode, parent, int)
VAL(b2TreeNode, next, int) VAL(b2TreeNode, child1, int) VAL(b2TreeNode, child2, int) VAL(b2TreeNode, height, int)
X B b2TreeNode_IsLeaf(b2TreeNode* o) { return o->IsLeaf(); }
NEW(b2DistanceProxy) DEL(b2DistanceProxy)
X void b2DistanceProxy_Set(b2DistanceProxy* o, b2Shape* s, int i) { o->Set(s, i); }
X int b2DistanceProxy_GetSupport(b2DistanceProxy* o, b2Vec2* d) { return o->GetSupport(R(d)); }
X b2Vec2* b2DistanceProxy_GetSupportVertex(b2DistanceProxy* o, b2Vec2* d) { return (b2Vec2*)&o->GetSupportVertex(R(d)); }
X int b2DistanceProxy_GetVertexCount(b2DistanceProxy* o) { return o->GetVertexCount(); }
X b2Vec2* b2DistanceProxy_GetVertex(b2DistanceProxy* o, int i) { return (b2Vec2*)&o->GetVertex(i); }
ARRAY(b2DistanceProxy, m_buffer, b2Vec2, 2) PTR(b2DistanceProxy, m_vertices, b2Vec2) VAL(b2DistanceProxy, m_count, int)
VAL(b2DistanceProxy, m_radius, float)
NEW(b2SimplexCache) DEL(b2SimplexCache) VAL(b2SimplexCache, metric, float) VAL(b2SimplexCache, count, uint16)
ARRAY(b2SimplexCache, indexA, uint8, 3) ARRAY(b2SimplexCache, indexB, uint8, 3)
NEW(b2Timer) DEL(b2Timer)
X void b2Timer_Reset(b2Timer* o) { o->Reset(); }
X float b2Timer_GetMilliseconds(b2Timer* o) { return o->GetMilliseconds(); }
NEW(b2StackAllocator) DEL(b2StackAllocator)
X void* b2StackAllocator_Allocate(b2StackAllocator* o, int size) { return o->Allocate(size); }
X void b2StackAllocator_Free(b2StackAllocator* o, void* p) { o->Free(p); }
X int b2StackAllocator_GetMaxAllocation(b2StackAllocator* o) { return o->GetMaxAllocation(); }
NEW(b2TimeStep) DEL(b2TimeStep) VAL(b2TimeStep, dt, float) VAL(b2TimeStep, inv_dt, float) VAL(b2TimeStep, dtRatio, float)
VAL(b2TimeStep, velocityIterations, int) VAL(b2TimeStep, positionIterations, int) BOOL(b2TimeStep, warmStarting)
NEW(b2Velocity) DEL(b2Velocity) VIEW(b2Velocity, v, b2Vec2) VAL(b2Velocity, w, float)
NEW(b2SolverData) DEL(b2SolverData) VIEW(b2SolverData, step, b2TimeStep) PTR(b2SolverData, positions, b2Position)
PTR(b2SolverData, velocities, b2Velocity)
NEW(b2Version) DEL(b2Version) VAL(b2Version, major, int) VAL(b2Version, minor, int) VAL(b2Version, revision, int)
DEL(b2Draw)
X void b2Draw_SetFlags(b2Draw* o, unsigned f) { o->SetFlags(f); }
X unsigned b2Draw_GetFlags(b2Draw* o) { return o->GetFlags(); }
X void b2Draw_AppendFlags(b2Draw* o, unsigned f) { o->AppendFlags(f); }
X void b2Draw_ClearFlags(b2Draw* o, unsigned f) { o->ClearFlags(f); }
X void b2Draw_DrawPolygon(b2Draw* o, b2Vec2* v, int n, b2Color* c) { o->DrawPolygon(v, n, R(c)); }
X void b2Draw_DrawSolidPolygon(b2Draw* o, b2Vec2* v, int n, b2Color* c) { o->DrawSolidPolygon(v, n, R(c)); }
X void b2Draw_DrawCircle(b2Draw* o, b2Vec2* p, float r, b2Color* c) { o->DrawCircle(R(p), r, R(c)); }
X void b2Draw_DrawSolidCircle(b2Draw* o, b2Vec2* p, float r, b2Vec2* axis, b2Color* c) { o->DrawSolidCircle(R(p), r, R(axis), R(c)); }
X void b2Draw_DrawSegment(b2Draw* o, b2Vec2* p1, b2Vec2* p2, b2Color* c) { o->DrawSegment(R(p1), R(p2), R(c)); }
X void b2Draw_DrawTransform(b2Draw* o, b2Transform* xf) { o->DrawTransform(R(xf)); }
