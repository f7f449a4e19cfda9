// Cel effect for OpenGL, packed into an Effect by ContentLoader. Matrices are XNA's (row vectors:
// position * matrix); the last line of every vertex shader maps Direct3D depth to OpenGL's.
uniform mat4 W;
uniform float OutlineWidth;
uniform mat4 VP;
uniform mat4 matMVP;
uniform mat4 matInvWorld;
uniform vec4 vLightDir;
uniform vec4 AmbientColor;
uniform vec4 DiffuseColor;
uniform mat4 World;
uniform mat4 View;
uniform mat4 Projection;
uniform mat4 Bones[16];
uniform sampler2D texToonMap;
uniform sampler2D texDirtColorMap;
uniform sampler2D texSnowColorMap;
uniform sampler2D texGrassColorMap;
attribute vec4 Position0;
attribute vec3 Normal0;
attribute vec2 TextureCoordinate0;
varying float vShade;

#vertex OutlineVS
void main()
{
    gl_Position = vec4(Position0.xyz + Normal0 * OutlineWidth, 1.0) * W * VP;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}

#fragment OutlinePS
void main()
{
    gl_FragColor = vec4(0.0, 0.0, 0.0, 1.0);
}

#vertex CelVS
void main()
{
    gl_Position = Position0 * matMVP;
    // The light is brought into object space, where the normals are.
    vShade = max(dot(Normal0, normalize((vec4(vLightDir.xyz, 0.0) * matInvWorld).xyz)), 0.0);
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}

#fragment CelPS
void main()
{
    gl_FragColor = texture2D(texToonMap, vec2(min(vShade, 0.99), 0.5)) * DiffuseColor;
}

#fragment CelAmbientPS
void main()
{
    gl_FragColor = texture2D(texToonMap, vec2(min(vShade, 0.99), 0.5)) * AmbientColor;
}

#vertex NoTexVS
void main()
{
    gl_Position = Position0 * World * View * Projection;
    vShade = max(dot(normalize((vec4(Normal0, 0.0) * World).xyz), vec3(0.5, 0.7, 0.5)), 0.3);
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}

#fragment NoTexPS
void main()
{
    gl_FragColor = vec4(DiffuseColor.rgb * vShade, 1.0);
}

#technique Outline OutlineVS OutlinePS CullClockwiseFace
#technique CelShading CelVS CelPS CullCounterClockwiseFace
#technique CelShadingAmbient CelVS CelAmbientPS CullCounterClockwiseFace
#technique NoTexTech NoTexVS NoTexPS CullCounterClockwiseFace
